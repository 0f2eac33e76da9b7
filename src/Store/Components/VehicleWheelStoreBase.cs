/*
 * Code-behind for a wheel storage grid. On initialization the view model is set up with an empty
 * ParameterMap, and after every parameter update the passed collection becomes its Model. Grid
 * callbacks mark rows that have no free amount and resolve three unbound columns through
 * view-model lookups.
 */
using AvalancheX;
using AvalancheX.WasmClient.Components;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using VECTONX.Library.Store;
using VECTONX.ViewModels.BELSADEX.Store;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Store.Components;

public class VehicleWheelStoreBase : FormBase<VehicleWheelStoreViewModel>
{
	[Parameter] public VehicleWheelStoreCollection VehicleWheelStoreCollection { get; set; }
	[Parameter] public bool IsVehicleDataVisible { get; set; } = true;
	[Parameter] public bool ShowSearchBox { get; set; } = true;

	protected override async Task OnInitializedAsync()
	{
		var parameters = new ParameterMap();
		await ViewModel.InitializeAsync(parameters);
		await base.OnInitializedAsync();
	}

	protected override async Task OnParametersSetAsync()
	{
		await base.OnParametersSetAsync();

		ViewModel.Model = VehicleWheelStoreCollection;
	}

	protected void VehicleWheelStoreCollectionGrid_CustomizeElement(GridCustomizeElementEventArgs e)
	{
		var item = (VECTONX.Library.Store.VehicleWheelStore)e.Grid.GetDataItem(e.VisibleIndex);

		// Only data rows whose AmountFree is exactly 0 get the danger row class.
		if (e.ElementType == GridElementType.DataRow && item.AmountFree == 0)
		{
			e.CssClass = "datagrid-row-danger";
		}
	}

	protected void VehicleWheelStoreCollectionGrid_UnboundColumnData(GridUnboundColumnDataEventArgs e)
	{
		var item = (VECTONX.Library.Store.VehicleWheelStore)e.DataItem;

		// Field names other than these three leave e.Value unset.
		switch (e.FieldName)
		{
			case "ContactLocationCode":
				e.Value = ViewModel.GetContactLocationCode(item.IDContactLocation);
				break;
			case "DiscTypeName":
				e.Value = ViewModel.GetDiscTypeName(item.DiscTypeCode);
				break;
			case "SeasonName":
				e.Value = ViewModel.GetSeasonName(item.IDSeason);
				break;
		}
	}
}
