using AvalancheX.Business;
using AvalancheX.WasmClient.Components.Forms;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using BRATEREX.WebClient.Views.BELSADEX.Data;
using VECTONX.Library.GPD.Contact;
using BRATEREX.WebClient.Views.BELSADEX.Properties;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Components
{
	/// <summary>
	/// Requires an authenticated user. With no policy or roles given, any signed-in user passes.
	/// All behaviour comes from PartnerVehicleLinkBase, since this class adds no members.
	/// </summary>
	[Authorize]
	public partial class PartnerVehicleLink : PartnerVehicleLinkBase
	{
    }
}
