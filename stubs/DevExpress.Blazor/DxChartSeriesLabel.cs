// Stand-in for the DevExpress chart series label: registers with its series, which then labels its points; renders nothing itself.
using Microsoft.AspNetCore.Components;

namespace DevExpress.Blazor;

/// <summary>What a label needs of the series it belongs to, whatever the series' types.</summary>
internal interface IChartLabelHost
{
	DxChartSeriesLabel Label { get; set; }
	void LabelChanged();
}

public class DxChartSeriesLabel : ComponentBase, IDisposable
{
	[CascadingParameter] internal IChartLabelHost Series { get; set; }

	[Parameter] public ChartElementFormat ValueFormat { get; set; }

	private string snapshot;

	protected override void OnInitialized()
	{
		if (Series == null) return;
		Series.Label = this;
		Series.LabelChanged();
	}

	protected override void OnParametersSet()
	{
		var now = ValueFormat?.Key ?? string.Empty;
		if (snapshot != null && snapshot != now) Series?.LabelChanged();
		snapshot = now;
	}

	public void Dispose()
	{
		if (Series?.Label != this) return;
		Series.Label = null;
		Series.LabelChanged();
	}
}
