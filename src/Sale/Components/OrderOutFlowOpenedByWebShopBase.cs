/*
 * Grid panel on the sale board that lists orders coming from the web shop. It reads the cascaded
 * SaleBoardViewModel, turns raw cell values into display text, and redraws when the view model's
 * IsBusy changes. OnParametersSet and Dispose keep a single PropertyChanged handler on the current
 * view model for the component's lifetime.
 */
using AvalancheX.WasmClient.Components;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using VECTONX.ViewModels.BELSADEX.Sale;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components;

public partial class OrderOutFlowOpenedByWebShopBase :
        FormBase, IDisposable {
    //    #region Properties

    [CascadingParameter]
    public SaleBoardViewModel ViewModel { get; set; }

    //    #endregion

    //    #region Methods

    protected override void OnParametersSet() {
        // Each parameter set replaces the subscription, and Dispose removes it.
        base.OnParametersSet();

        ViewModel.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ViewModel_PropertyChanged);
        ViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ViewModel_PropertyChanged);
    }

    //        #region Events of DxGrid

    protected void OrderOutFlowOpenedByWebShopGrid_CustomizeCellDisplayText(GridCustomizeCellDisplayTextEventArgs e) {
        // Fields with their own rule are matched by name, and every other field falls through to
        // the shared grid formatting.
        switch (e.FieldName) {
            case "B2CFlowStateCode":
                // The value is cast to string, so this column must hold string codes, which the
                // view model maps to a state name.
                e.DisplayText = ViewModel.GetB2COrderStateName((string)e.Value);
                break;

            case "Date":
                // A date with a time part shows as short date and time ("g"), and a date at
                // midnight shows as short date only ("d"). DateTime.MinValue or a non-date value
                // shows empty.
                e.DisplayText = e.Value is DateTime date && date != DateTime.MinValue ?
                    date.ToString(date.TimeOfDay != TimeSpan.Zero ? "g" : "d") :
                    String.Empty;
                break;

            case "DocFlag":
                // The flag is cast to int and mapped to its name by the view model.
                e.DisplayText = ViewModel.GetWorkFlagName((int)e.Value);
                break;

            case "Reward":
                // Decimal.MinValue marks a reward that is not ready and shows the resource text
                // instead. Any other value is formatted with two decimals and group separators,
                // e.g. 1234.5 becomes 1,234.50 in an English culture.
                e.DisplayText = !Decimal.MinValue.Equals(e.Value) ?
                    ((decimal)e.Value).ToString("N2") :
                    BRATEREX.WebClient.Views.BELSADEX.Properties.Resources.OrderOutFlowOpenedByWebShop_RewardNotReady;
                break;

            default:
                AvalancheX.WasmClient.Components.DxGridSupport.CustomizeCellDisplayText(e);
                break;
        }
    }

    //        #endregion

    //        #region Misc. methods

    private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
        switch (e.PropertyName) {
            case "IsBusy":
                // Only IsBusy forces a re-render, so the grid follows the busy state and other
                // property changes do not redraw here.
                StateHasChanged();
                break;
        }
    }

    //        #endregion

    //    #endregion

    public void Dispose() => ViewModel.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ViewModel_PropertyChanged);
}
