/*
 * Declares the authorized component class for the order's external store flow view; its behaviour
 * comes from OrderOutFlowStoreExternalBase, and its only member is an empty parameterless
 * constructor.
 */
using System.Linq.Expressions;
using AvalancheX.Client.Interfaces;
using AvalancheX.Tools;
using DevExpress.Blazor;
using AvalancheX.WasmClient.Components;
using Microsoft.AspNetCore.Authorization;

using VECTONX.Library.Core;
using VECTONX.Library.Sale;
using VECTONX.ViewModels.BELSADEX.Sale;
using VECTONX.ViewModels.BELSADEX.Properties;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components
{
	[Authorize]
	public partial class OrderOutFlowStoreExternal: OrderOutFlowStoreExternalBase
	{
		#region Constructors

		public OrderOutFlowStoreExternal() { }

		#endregion
	}
}
