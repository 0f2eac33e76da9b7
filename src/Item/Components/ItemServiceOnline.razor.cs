#nullable disable
using AvalancheX.Extensions;
using AvalancheX.Tools;
using AvalancheX.WasmClient.Components.Base;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using BRATEREX.WebClient.Views.Helpers;
using VECTONX.Library.GPD.Item;
using VECTONX.Library.Item;
using VECTONX.ViewModels.GPD.Item;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Item.Components
{
    [Authorize]
	public partial class ItemServiceOnline : ItemServiceOnlineBase
    {
		/// <summary>
		/// Blazor creates components through a public parameterless constructor; all state and
		/// behaviour come from ItemServiceOnlineBase and the markup.
		/// </summary>
		public ItemServiceOnline() { }
	}
}
