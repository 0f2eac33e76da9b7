using AvalancheX.WasmClient.Components;
using Microsoft.AspNetCore.Components;
using VECTONX.ViewModels.BELSADEX.Sale;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components;

public partial class MechanicOrdersTotalsBase :
    FormBase {
    #region Properties

    [CascadingParameter]
    public SaleBoardViewModel ViewModel { get; set; }

    #endregion

    #region Methods
    protected override void OnParametersSet() {
        base.OnParametersSet();

        // Subscribed on every parameter set without unsubscribing, so repeated parameter changes
        // add duplicate handlers.
        ViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ViewModel_PropertyChanged);
    }

    #region Misc. methods

    private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
        switch (e.PropertyName) {
            // Re-renders only on IsBusy so the totals update when loading starts and ends.
            case "IsBusy":
                StateHasChanged();
                break;
        }
    }

    #endregion

    #endregion
}
