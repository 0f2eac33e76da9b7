/*
 * Output panel on the sale board whose only logic is to redraw when the cascaded
 * SaleBoardViewModel reports an IsBusy change. The handler is attached in OnParametersSet and
 * detached in Dispose, so a disposed component is no longer called.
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

public class OrderOutOutputBase : FormBase, IDisposable
{
    [CascadingParameter]
    public SaleBoardViewModel ViewModel { get; set; }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();

        // Unsubscribes before subscribing, so a repeated set keeps one handler; Dispose
        // unsubscribes.
        ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        ViewModel.PropertyChanged += ViewModel_PropertyChanged;
    }


    private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Other property names are ignored, and only the busy flag forces a render.
        if (e.PropertyName == "IsBusy") StateHasChanged();
    }

    public void Dispose() => ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
}
