/*
 * Sale board grid of open outgoing orders totalled by work flag. It names the flag column through
 * the view model, bolds rows whose flag code is OrderOutWorkUnchecked, formats each summary with
 * its item's own display format, and redraws on IsBusy changes. The handler lives from
 * OnParametersSet to Dispose.
 */
using System.ComponentModel;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;

using DevExpress.Blazor;

using AvalancheX;
using AvalancheX.WasmClient.Components;

using VECTONX.ViewModels.BELSADEX.Sale;
using VECTONX.Library.BELSADEX.Sale;

using Resources = BRATEREX.WebClient.Views.BELSADEX.Properties.Resources;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components;

public class OrderOutOpenedByFlagTotalsBase : FormBase, IDisposable
{
    [CascadingParameter]
    public SaleBoardViewModel ViewModel { get; set; }


    protected override void OnParametersSet()
    {
        base.OnParametersSet();

        // The handler is detached before it is attached, so repeated calls keep one; Dispose
        // detaches it.
        ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        ViewModel.PropertyChanged += ViewModel_PropertyChanged;
    }


    protected void OrderOutOpenedByFlagTotalsGrid_CustomizeCellDisplayText(GridCustomizeCellDisplayTextEventArgs e)
    {
        // Only DocFlag is translated, with its value cast to int; all other columns use the shared
        // grid formatting.
        if (e.FieldName == "DocFlag") e.DisplayText = ViewModel.GetWorkFlagName((int)e.Value);
        else DxGridSupport.CustomizeCellDisplayText(e);
    }


    protected void OrderOutOpenedByFlagTotalsGrid_CustomizeElement(GridCustomizeElementEventArgs e)
    {
        // Only data rows are styled, and other element types pass unchanged.
        if (e.ElementType == GridElementType.DataRow)
        {
            // The row item is cast to OrderOutOpenedByFlagTotals, so the grid must be bound to
            // those items.
            var item = (VECTONX.Library.BELSADEX.Sale.OrderOutOpenedByFlagTotals)e.Grid.GetDataItem(e.VisibleIndex);

            if (ViewModel.GetWorkFlagCode(item.DocFlag) == "OrderOutWorkUnchecked") 
                e.CssClass += " fw-bold";            
        }
    }

    protected void OrderOutOpenedByFlagTotalsGrid_CustomizeSummaryDisplayText(GridCustomizeSummaryDisplayTextEventArgs e) =>
        e.DisplayText = string.Format($"{{0:{e.Item.ValueDisplayFormat}}}", e.Value);

    private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "IsBusy") StateHasChanged();
    }

    public void Dispose() => ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
}
