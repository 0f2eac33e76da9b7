using AvalancheX.WasmClient.Components.Forms;
using DevExpress.Blazor;
using BRATEREX.WebClient.Views.BELSADEX.Properties;
using VECTONX.Library.Core;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using AvalancheX.Client.Components;
using AvalancheX.Tools;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Core.Components
{
	/// <summary>
	/// Edit dialog for contact data editing
	/// </summary>
	[Authorize]
	public partial class ContactCompany : ContactCompanyBase
	{
	}
}
