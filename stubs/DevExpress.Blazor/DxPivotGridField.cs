// Stand-in for the DevExpress pivot grid field: registers with its pivot grid in declaration order and renders nothing itself.
using Microsoft.AspNetCore.Components;

namespace DevExpress.Blazor;

/// <summary>What a field needs of the pivot grid it belongs to, whatever the grid's item type.</summary>
internal interface IPivotGrid
{
	void AddField(DxPivotGridField field);
	void RemoveField(DxPivotGridField field);
	void FieldChanged();
}

public class DxPivotGridField : ComponentBase, IDisposable
{
	[CascadingParameter] internal IPivotGrid PivotGrid { get; set; }

	/// <summary>The name of the data item's property (dots for nested properties).</summary>
	[Parameter] public string Field { get; set; }
	[Parameter] public PivotGridFieldArea Area { get; set; }
	[Parameter] public PivotGridSummaryType SummaryType { get; set; }
	/// <summary>Renders a cell's summary value, which is the context.</summary>
	[Parameter] public RenderFragment<object> DataTemplate { get; set; }

	private string snapshot;

	protected override void OnInitialized() => PivotGrid?.AddField(this);

	protected override void OnParametersSet()
	{
		// The pivot draws before its fields take new values, so it draws again when one that shapes the table changed.
		var now = string.Join("|", Field, Area, SummaryType, DataTemplate == null);
		if (snapshot != null && snapshot != now) PivotGrid?.FieldChanged();
		snapshot = now;
	}

	public void Dispose() => PivotGrid?.RemoveField(this);
}
