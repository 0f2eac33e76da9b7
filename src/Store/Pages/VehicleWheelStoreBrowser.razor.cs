using DevExpress.Blazor;

using Microsoft.AspNetCore.Authorization;

using BRATEREX.WebClient.Views;
using BRATEREX.WebClient.Views.BELSADEX.Areas.Store.Components;
using VECTONX.Library.Store;
using VECTONX.ViewModels.GPD.Store;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Store.Pages
{
	[Authorize]
	public partial class VehicleWheelStoreBrowser : VehicleWheelStoreBrowserBase
	{
	}
}
