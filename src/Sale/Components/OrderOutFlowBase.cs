/*
 * Handles the events of an order's line grid. When an edit starts it keeps a copy of the line's
 * amount and external unit prices, so that a cancel can put them back. On save it writes the
 * edited values to the line and saves the order through the cascaded OrderOutViewModel. It also
 * colours lines with a backorder and builds the custom total summaries for the two price totals
 * and the currency symbol.
 */
using AvalancheX.Business;
using AvalancheX.WasmClient.Components;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using VECTONX.ViewModels.BELSADEX.Sale;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components;

public partial class OrderOutFlowBase :
        FormBase {
    /// <summary>
    /// This holds the values of the line being edited. It is replaced each time the grid builds an
    /// edit model and is read when the edit is cancelled.
    /// </summary>
    private OrderOutFlowStore _orderOutFlowStore;

    //    #region Properties

    protected DxGrid FlowCollectionGrid;

    [CascadingParameter]
    public OrderOutViewModel ViewModel { get; set; }

    //    #endregion

    //    #region Methods

    //        #region Events of DxGrid

    protected void FlowCollectionGrid_CustomizeEditModel(GridCustomizeEditModelEventArgs e) {
        _orderOutFlowStore = new OrderOutFlowStore((VECTONX.Library.Sale.OrderOutFlow)e.DataItem);
        // The edit model is the line itself, not a copy, so typed values change the line at once;
        // only the stored copy can undo them.
        e.EditModel = e.DataItem;
    }

    protected void FlowCollectionGrid_CustomizeElement(GridCustomizeElementEventArgs e) {
        var orderOutFlow = (VECTONX.Library.Sale.OrderOutFlow)e.Grid.GetDataItem(e.VisibleIndex);

        switch (e.ElementType) {
            case GridElementType.DataCell: {
                    // Any line with a positive backorder amount gets the text-danger class on
                    // every data cell.
                    if ((decimal)e.Grid.GetRowValue(e.VisibleIndex, "AmountBackorder") > 0.0M)
                        e.CssClass = "text-danger";

                    switch (e.Column.Name) {
                        case "ItemDescription":
                            // When a line has an item description, the description cell's tooltip
                            // shows the item name, and the code cell's tooltip shows the item
                            // code.
                            if (orderOutFlow.HasItemDescription)
                                e.Attributes["title"] = orderOutFlow.ItemName;
                            break;

                        case "ItemCodeDescr":
                            if (orderOutFlow.HasItemDescription)
                                e.Attributes["title"] = orderOutFlow.ItemCode;
                            break;
                    }
                    break;
                }
        }
    }

    protected void FlowCollectionGrid_CustomizeSummaryDisplayText(GridCustomizeSummaryDisplayTextEventArgs e) {
        if (e.IsTotalSummary && e.Item.SummaryType == GridSummaryItemType.Custom) {
            switch (e.Item.FieldName) {
                case "SummablePriceTotalExclVAT":
                case "SummablePriceTotalInclVAT":
                    // Decimal.MinValue stands for "no total" and is shown as an empty text; any
                    // other decimal is formatted with the summary item's display format.
                    e.DisplayText = e.Value is decimal total && total != Decimal.MinValue ?
                        total.ToString(e.Item.ValueDisplayFormat) :
                        String.Empty;
                    break;

                case "ID":
                    // No currency symbol (no currency, or none in the dial) leaves the cell empty.
                    e.DisplayText = Convert.ToString(e.Value);
                    break;
            }
        }
    }

    protected void FlowCollectionGrid_CustomSummary(GridCustomSummaryEventArgs e) {
        if (ViewModel.Model != null && e.IsTotalSummary) {
            var flowCollection = ViewModel.Model.FlowCollection;

            switch (e.SummaryStage) {
                case GridCustomSummaryStage.Start:
                    // The grid's own accumulation is not used: the total starts at 0 and is
                    // replaced at Finalize by the totals computed by the order's flow collection.
                    e.TotalValue = 0.0M;
                    break;

                case GridCustomSummaryStage.Finalize:
                    switch (e.Item.FieldName) {
                        case "SummablePriceTotalExclVAT":
                            e.TotalValue = flowCollection.SummablePriceTotalExclVAT;
                            break;

                        case "SummablePriceTotalInclVAT":
                            e.TotalValue = flowCollection.SummablePriceTotalInclVAT;
                            break;

                        case "ID":
                            // The ID column's total holds the currency symbol of the order's
                            // business-condition currency, looked up in the currency dial; with no
                            // model or conditions, the lookup uses Int32.MinValue.
                            e.TotalValue = ViewModel?.CurrencyDial?.GetEntry("ID", ViewModel?.Model?.DocBizCond?.IDCurrency ?? Int32.MinValue)?.SG;
                            break;
                    }
                    break;
            }
        }
    }

    protected void FlowCollectionGrid_EditCanceling(GridEditCancelingEventArgs e) {
        _orderOutFlowStore.CancelEdits();
    }

    protected async Task FlowCollectionGrid_EditModelSaving(GridEditModelSavingEventArgs e) {
        var obj = (VECTONX.Library.Sale.OrderOutFlow)e.DataItem;
        var editModel = (VECTONX.Library.Sale.OrderOutFlow)e.EditModel;

        // Only properties the line allows writing are taken from the edit model, and the whole
        // order is saved after each saved line.
        if (obj.CanWriteProperty("Amount"))
            obj.Amount = editModel.Amount;

        if (obj.CanWriteProperty("PriceUnitExclVATExternal"))
            obj.PriceUnitExclVATExternal = editModel.PriceUnitExclVATExternal;

        if (obj.CanWriteProperty("PriceUnitInclVATExternal"))
            obj.PriceUnitInclVATExternal = editModel.PriceUnitInclVATExternal;

        await ViewModel.SaveModelAsync();
    }

    protected void FlowCollectionGrid_EditStart(GridEditStartEventArgs e) {
        var obj = (VECTONX.Library.Sale.OrderOutFlow)e.DataItem;
        // Only main lines that are not read-only can be edited.
        e.Cancel = obj.IsReadOnly || !obj.IsMainFlow;
    }

    protected void FlowCollectionGrid_SelectedDataItemChanged(object obj) {
        ViewModel.CurrentOrderOutFlow = (VECTONX.Library.Sale.OrderOutFlow)obj;
    }

    protected void FlowCollectionGrid_UnboundColumnData(GridUnboundColumnDataEventArgs e) {
        switch (e.FieldName) {
            case "WorkSourceDescription":
                // The unbound work source column gets its text from the view model for each line.
                e.Value = ViewModel.GetWorkSourceDescription((e.DataItem as VECTONX.Library.Sale.OrderOutFlow));
                break;
        }
    }
    //        #endregion

    //    #endregion
    private sealed class OrderOutFlowStore {
        public OrderOutFlowStore(VECTONX.Library.Sale.OrderOutFlow obj) {
            this.Amount = obj.Amount;
            this.OrderOutFlow = obj;
            this.PriceUnitExclVATExternal = obj.PriceUnitExclVATExternal;
            this.PriceUnitInclVATExternal = obj.PriceUnitInclVATExternal;
        }

        public decimal Amount { get; private set; }

        public VECTONX.Library.Sale.OrderOutFlow OrderOutFlow { get; private set; }

        public decimal PriceUnitExclVATExternal { get; private set; }

        public decimal PriceUnitInclVATExternal { get; private set; }

        /// <summary>
        /// Puts back the amount and both external unit prices taken when editing began.
        /// </summary>
        public void CancelEdits() {
            OrderOutFlow.Amount = this.Amount;
            OrderOutFlow.PriceUnitExclVATExternal = this.PriceUnitExclVATExternal;
            OrderOutFlow.PriceUnitInclVATExternal = this.PriceUnitInclVATExternal;
        }
    }
}
