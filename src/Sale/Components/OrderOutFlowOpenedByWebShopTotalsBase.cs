/*
 * Totals panel on the sale board that redraws whenever the cascaded SaleBoardViewModel reports an
 * IsBusy change. The handler is attached in OnParametersSet and removed in Dispose, and no other
 * property name triggers a render.
 */
using AvalancheX.WasmClient.Components;
using Microsoft.AspNetCore.Components;
using VECTONX.ViewModels.BELSADEX.Sale;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components;

public partial class OrderOutFlowOpenedByWebShopTotalsBase :
    FormBase, IDisposable {
    #region Properties

    [CascadingParameter]
    public SaleBoardViewModel ViewModel { get; set; }

    #endregion

    #region Methods
    protected override void OnParametersSet() {
        // The handler is removed before it is added, so repeated sets keep one subscription;
        // Dispose removes it.
        base.OnParametersSet();

        ViewModel.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ViewModel_PropertyChanged);
        ViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ViewModel_PropertyChanged);
    }

    #region Misc. methods

    private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
        switch (e.PropertyName) {
            case "IsBusy":
                // A render is requested only for the busy flag.
                StateHasChanged();
                break;
        }
    }

    #endregion

    #endregion

    /// <summary>
    /// Removes the handler added in OnParametersSet, so the view model stops calling this component
    /// once it is disposed.
    /// </summary>
    public void Dispose() => ViewModel.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ViewModel_PropertyChanged);
}
