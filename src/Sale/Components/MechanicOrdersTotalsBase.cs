/*
 * A sale board panel that redraws itself when its cascaded SaleBoardViewModel reports a change of
 * IsBusy. It listens to the view model's PropertyChanged from the first parameter set until it is
 * disposed.
 */
using AvalancheX.WasmClient.Components;
using Microsoft.AspNetCore.Components;
using VECTONX.ViewModels.BELSADEX.Sale;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components;

public partial class MechanicOrdersTotalsBase :
    FormBase, IDisposable {
    #region Properties

    [CascadingParameter]
    public SaleBoardViewModel ViewModel { get; set; }

    #endregion

    #region Methods
    protected override void OnParametersSet() {
        base.OnParametersSet();

        // Unsubscribed before subscribing, so repeated parameter changes keep one handler; Dispose
        // unsubscribes for good.
        ViewModel.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ViewModel_PropertyChanged);
        ViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ViewModel_PropertyChanged);
    }

    #region Misc. methods

    /// <summary>
    /// Only a change of IsBusy triggers a redraw; every other property change is ignored here.
    /// </summary>
    private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
        switch (e.PropertyName) {
            case "IsBusy":
                StateHasChanged();
                break;
        }
    }

    #endregion

    #endregion

    /// <summary>
    /// A new delegate for the same instance method compares equal to the one added, so this removes
    /// the handler subscribed in OnParametersSet.
    /// </summary>
    public void Dispose() => ViewModel.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ViewModel_PropertyChanged);
}
