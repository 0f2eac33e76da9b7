#pragma warning disable 1591


namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components
{
	using AvalancheX.WasmClient.Components.Forms;
	using Microsoft.AspNetCore.Authorization;
	using Microsoft.AspNetCore.Components;
	using Microsoft.AspNetCore.Components.Rendering;
	using Microsoft.AspNetCore.Components.Web;
	using BRATEREX.WebClient.Views.Areas.Sale.Components;

	[Authorize]
	public partial class OrderOutFlowItemDescrAlt: OrderOutFlowItemDescrAltBase
	{
	}
}
#pragma warning restore 1591
