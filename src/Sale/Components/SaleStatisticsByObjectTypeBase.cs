/*
 * Chart panel for sale statistics by object type, fed by the cascaded SaleBoardViewModel. Every
 * series point gets a visible label, and the panel redraws whenever IsBusy changes; the handler is
 * held from OnParametersSet until Dispose.
 */
using System.ComponentModel;
using DevExpress.Blazor;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;


using AvalancheX;
using AvalancheX.WasmClient.Components;

using VECTONX.ViewModels.BELSADEX.Sale;

using Resources = BRATEREX.WebClient.Views.BELSADEX.Properties.Resources;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components;

public class SaleStatisticsByObjectTypeBase : FormBase, IDisposable
{
    [CascadingParameter]
    public SaleBoardViewModel ViewModel { get; set; }


    protected override void OnParametersSet()
    {
        base.OnParametersSet();

        // Removing before adding keeps one handler across repeated parameter sets, and Dispose
        // removes it again.
        ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        ViewModel.PropertyChanged += ViewModel_PropertyChanged;
    }


    protected void SaleStatisticsByObjectTypeGrid_CustomizeSeriesPoint(ChartSeriesPointCustomizationSettings pointSettings)
    {
        // Labels are turned on for each point, so every value is printed on the chart.
        pointSettings.PointLabel.Visible = true;
    }

    private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "IsBusy") StateHasChanged();
    }

    public void Dispose() => ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
}
