/*
 * Formats and totals a grid of debt-invoice totals that can mix currencies, using the
 * SaleBoardViewModel cascaded from an enclosing component. Cell text and summary text for
 * TotalPrice carry the currency symbol that the view model returns for a currency id. Each summary
 * item's Name has the form "<field>_<currencyId>". The two summary handlers split that name to
 * find which field to total and which currency to filter on. The component subscribes to the view
 * model's PropertyChanged in OnParametersSet and re-renders on IsBusy. Dispose removes the
 * handler.
 */
using System.Globalization;
using AvalancheX.Tools;
using AvalancheX.WasmClient.Components;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using VECTONX.Library.BELSADEX.Sale;
using VECTONX.ViewModels.BELSADEX.Sale;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components;

public partial class FlowDebtInvoiceByDateRangeTotalsBase :
        FormBase, IDisposable {
    //    #region Properties

    [CascadingParameter]
    public SaleBoardViewModel ViewModel { get; set; }

    //    #endregion

    //    #region Methods

    protected override void OnParametersSet() {
        base.OnParametersSet();

        // The handler is taken off before it is added, so repeated parameter sets keep one
        // subscription; Dispose takes it off for good.
        ViewModel.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ViewModel_PropertyChanged);
        ViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ViewModel_PropertyChanged);
    }

    //        #region Events (others)

    protected void FlowDebtInvoiceByDateRangeTotalsGrid_CustomizeCellDisplayText(GridCustomizeCellDisplayTextEventArgs e) {
        if (e.FieldName == "TotalPrice") {
            // A new CultureInfo is built from the UI culture's identifier so that its NumberFormat
            // can be changed. This sets the currency symbol for one cell without touching the
            // shared current culture object.
            var culture = new CultureInfo(CultureInfo.CurrentUICulture.LCID);
            VECTONX.Library.BELSADEX.Sale.FlowDebtInvoiceByDateRangeTotals item = (VECTONX.Library.BELSADEX.Sale.FlowDebtInvoiceByDateRangeTotals)e.DataItem;
            Decimal value = (Decimal)e.Value;

            culture.NumberFormat.CurrencySymbol = ViewModel.GetCurrencySymbol(item.IDCurrency);
            // Decimal.MinValue marks a missing price and is shown as an empty cell. Any other
            // value gets two decimals and the row's currency symbol, for example 1234.5 shown as
            // "1,234.50 €" under a culture that places the symbol after the number.
            e.DisplayText = value == Decimal.MinValue ? String.Empty : value.ToString("C2", culture);
        }
        else
            AvalancheX.WasmClient.Components.DxGridSupport.CustomizeCellDisplayText(e);
    }

    protected void FlowDebtInvoiceByDateRangeTotalsGrid_CustomSummary(GridCustomSummaryEventArgs e) {
        // The summary name must contain an underscore followed by an integer. For example,
        // "TotalPrice_3" yields itemName "TotalPrice" and idCurrency 3. A name without a second
        // token throws IndexOutOfRangeException, and a non-numeric token throws FormatException.
        string[] token = e.Item.Name.Split('_');
        string itemName = token[0];
        int idCurrency = Int32.Parse(token[1]);

        // Only the Finalize stage produces a value. It is recomputed from the model collection and
        // does not use the per-row values the grid passes in.
        if (e.SummaryStage == GridCustomSummaryStage.Finalize) {
            switch (itemName) {
                case "TotalPrice":
                    IEnumerable<VECTONX.Library.BELSADEX.Sale.FlowDebtInvoiceByDateRangeTotals> pricedCollection =
                        ViewModel.Model.FlowDebtInvoiceByDateRangeTotalsCollection.
                        Where(i => i.IDCurrency == idCurrency && i.TotalPrice != Decimal.MinValue);
                    // Rows of other currencies and MinValue placeholders are left out. For
                    // example, prices 10, MinValue and 5 in currency 3 give 15. If no row matches,
                    // the total is 0 rather than an empty summary.
                    e.TotalValue = pricedCollection.Any() ? pricedCollection.Sum(i => i.TotalPrice) : 0.0M;
                    break;

                case "Count":
                    IEnumerable<VECTONX.Library.BELSADEX.Sale.FlowDebtInvoiceByDateRangeTotals> countedCollection =
                        ViewModel.Model.FlowDebtInvoiceByDateRangeTotalsCollection.
                        Where(i => i.IDCurrency == idCurrency && i.Count != Int32.MinValue);
                    // The count total works the same way, with Int32.MinValue as the placeholder
                    // to skip.
                    e.TotalValue = countedCollection.Any() ? countedCollection.Sum(i => i.Count) : 0;
                    break;
            }

            // The total is marked ready even for an unrecognised item name, and in that case
            // TotalValue is left as the grid supplied it.
            e.TotalValueReady = true;
        }
    }

    protected void FlowDebtInvoiceByDateRangeTotalsGrid_CustomizeSummaryDisplayText(GridCustomizeSummaryDisplayTextEventArgs e) {
        string[] token = e.Item.Name.Split('_');
        string itemName = token[0];
        int idCurrency = Int32.Parse(token[1]);

        switch (itemName) {
            case "TotalPrice": {
                    CultureInfo culture = new CultureInfo(CultureInfo.CurrentUICulture.LCID);

                    culture.NumberFormat.CurrencySymbol = ViewModel.GetCurrencySymbol(idCurrency);
                    // The same writable-culture approach applies here, but the symbol comes from
                    // the currency id in the summary name rather than from a row.
                    e.DisplayText = ((decimal)e.Value).ToString("C2", culture);
                    break;
                }

            case "Count": {
                    // The item's ValueDisplayFormat is inserted into a composite format string.
                    // For example, "N0" becomes "{0:N0}".
                    e.DisplayText = String.Format("{0:" + e.Item.ValueDisplayFormat + "}", e.Value);
                    break;
                }
        }
    }

    //        #endregion

    //        #region Misc. methods

    private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
        switch (e.PropertyName) {
            case "IsBusy":
                // Only IsBusy triggers a re-render, and all other property names are ignored.
                StateHasChanged();
                break;
        }
    }

    //        #endregion

    //    #endregion

    public void Dispose() => ViewModel.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ViewModel_PropertyChanged);
}
