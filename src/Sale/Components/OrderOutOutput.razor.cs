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

#pragma warning disable

/// <summary>
/// Panel bound to the shared sale board view model; it only redraws when that model's busy state
/// changes.
/// </summary>
public class OrderOutOutputBase : FormBase
{
    [CascadingParameter]
    public SaleBoardViewModel ViewModel { get; set; }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();

        // Subscribes on every parameter set, so a repeated set adds a second handler.
        ViewModel.PropertyChanged += ViewModel_PropertyChanged;
    }


    private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "IsBusy") StateHasChanged();
    }
}
