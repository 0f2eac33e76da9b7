/*
 * Backs a grid of an order's external store flow rows through the OrderOutViewModel passed in as a
 * parameter. Initialization awaits a view model call before base setup. The toolbar handlers run
 * the discard and restore commands, or raise a drop-down flag when a command refuses. The grid
 * handlers take display text and unbound values from the view model, edit whatever Clone returns,
 * copy writable fields back on save, and push the selected row into the view model.
 */
using System;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;

using DevExpress.Blazor;

using AvalancheX;
using AvalancheX.Extensions;
using AvalancheX.WasmClient.Components;

using VECTONX.ViewModels.BELSADEX.Sale;

using Resources = BRATEREX.WebClient.Views.BELSADEX.Properties.Resources;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components;

public class OrderOutFlowStoreExternalBase : FormBase
{
    [Parameter]
    public OrderOutViewModel ViewModel { get; set; }

    protected bool IsDiscardOrderOutFlowStoreExternalDropDownVisible;

    protected DxGrid OrderOutFlowStoreExternalGrid;

    protected bool IsRestoreOrderOutFlowStoreExternalDropDownVisible;


    /// <summary>
    /// Hides the cancel button, then awaits EnsureContactLocationStoreAmountCollection so it has
    /// finished before base initialization runs.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        IsCancelButtonVisible = false;

        await ViewModel.EnsureContactLocationStoreAmountCollection();

        await base.OnInitializedAsync();
    }


    protected async Task DiscardOrderOutFlowStoreExternalToolbarItem_Click(ToolbarItemClickEventArgs e)
    {
        // Runs discard with an empty string argument when the command accepts it; otherwise it
        // only sets the flag for the discard drop-down.
        if (ViewModel.DiscardOrderOutFlowStoreExternalCommand.CanExecute(string.Empty)) await ViewModel.DiscardOrderOutFlowStoreExternalCommand.ExecuteAsync(string.Empty);
        else IsDiscardOrderOutFlowStoreExternalDropDownVisible = true;
    }


    protected void RestoreOrderOutFlowStoreExternalToolbarItem_Click(ToolbarItemClickEventArgs e)
    {
        // Follows the same pattern as discard, but runs synchronously, and both probes and
        // executes the command with int.MinValue.
        if (ViewModel.RestoreOrderOutFlowStoreExternalCommand.CanExecute(int.MinValue)) ViewModel.RestoreOrderOutFlowStoreExternalCommand.Execute(int.MinValue);
        else IsRestoreOrderOutFlowStoreExternalDropDownVisible = true;
    }


    protected void OrderOutFlowStoreExternalGrid_CustomizeCellDisplayText(GridCustomizeCellDisplayTextEventArgs e)
    {
        // IDContactLocation text comes from the view model, and the cast needs the cell value to
        // be a boxed int; every other field gets DxGridSupport's formatting.
        if (e.FieldName == "IDContactLocation") e.DisplayText = ViewModel.GetContactLocationCodeAndAmount((int)e.Value);
        else DxGridSupport.CustomizeCellDisplayText(e);
    }


    protected void OrderOutFlowStoreExternalGrid_CustomizeEditModel(GridCustomizeEditModelEventArgs e)
    {
        // The grid edits whatever Clone returns rather than the row itself; the saving handler
        // copies the fields back onto the row.
        e.EditModel = ((VECTONX.Library.Sale.OrderOutFlowStoreExternal)e.DataItem).Clone();
    }


    protected void OrderOutFlowStoreExternalCollectionGrid_EditModelSaving(GridEditModelSavingEventArgs e)
    {
        var target = (VECTONX.Library.Sale.OrderOutFlowStoreExternal)e.DataItem;
        var source = (VECTONX.Library.Sale.OrderOutFlowStoreExternal)e.EditModel;

        // Each property is copied only if the target allows writing it, so a refused property
        // keeps its old value while the others still update.
        if (target.CanWriteProperty("PneuDimension")) target.PneuDimension = source.PneuDimension;
        if (target.CanWriteProperty("PneuBrandModel")) target.PneuBrandModel = source.PneuBrandModel;
        if (target.CanWriteProperty("IDSeason")) target.IDSeason = source.IDSeason;
        if (target.CanWriteProperty("DiscTypeCode")) target.DiscTypeCode = source.DiscTypeCode;
        if (target.CanWriteProperty("TreadDepth")) target.TreadDepth = source.TreadDepth;
        if (target.CanWriteProperty("HasWheelCover")) target.HasWheelCover = source.HasWheelCover;
        if (target.CanWriteProperty("PneuDescription")) target.PneuDescription = source.PneuDescription;                        
        if (target.CanWriteProperty("DiscDescription")) target.DiscDescription = source.DiscDescription;

        if (target.CanWriteProperty("IDContactLocation")) target.IDContactLocation = source.IDContactLocation;
    }
    
    
    protected void OrderOutFlowStoreExternalGrid_SelectedDataItemChanged(object obj) => ViewModel.CurrentOrderOutFlowStoreExternal = (VECTONX.Library.Sale.OrderOutFlowStoreExternal)obj;


    protected void OrderOutFlowStoreExternalCollectionGrid_UnboundColumnData(GridUnboundColumnDataEventArgs e)
    {
        var item = (VECTONX.Library.Sale.OrderOutFlowStoreExternal)e.DataItem;

        // Only the StoreExternalTypeName field is filled; any other unbound column is left without
        // a value.
        if (e.FieldName == "StoreExternalTypeName") e.Value = ViewModel.GetStoreExternalTypeName(item.IDStoreExternalType);
    }

 
    protected sealed class OrderOutFlowStoreExternalBinder(VECTONX.Library.Sale.OrderOutFlowStoreExternal source) : BinderBase<VECTONX.Library.Sale.OrderOutFlowStoreExternal>(source)
    {
        public decimal? TreadDepth
        {
            get => Source.TreadDepth.ToNullable();
            set => Source.TreadDepth = value.ToValue();
        }
    }
}
