using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Pages
{
    /// <summary>
    /// Implementation of the <see cref="PartnerCompanyEdit"/> page.
    /// </summary>
    /// <note>
    /// If you create multiple pages for the same <see cref="Model"/> type, please create a <em>&lt;ModelName&gt;Editor.razor.cs</em> class manually and move the code that is not page-specific into it.
    /// </note>
    [Authorize]
	[Route("/contact/partnercompanyedit/{IDContact:int}")]
	public partial class PartnerCompanyEdit : PartnerCompanyEditBase
	{
		
	}
}
