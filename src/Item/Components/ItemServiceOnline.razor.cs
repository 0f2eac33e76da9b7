/*
 * Partial component class that carries the Authorize attribute and otherwise inherits its behavior
 * from ItemServiceOnlineBase.
 */
using AvalancheX.Extensions;
using AvalancheX.Tools;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using VECTONX.Library.Item;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Item.Components
{
    [Authorize]
	public partial class ItemServiceOnline : ItemServiceOnlineBase
    {
		/// <summary>
		/// Blazor creates components through a public parameterless constructor, and this one only
		/// runs the base constructor.
		/// </summary>
		public ItemServiceOnline() { }
	}
}
