// Stand-in for the DevExpress grid's other columns, summary items and edit settings.
using Microsoft.AspNetCore.Components;

namespace DevExpress.Blazor;

/// <summary>A column of check boxes that selects rows (SelectedDataItems).</summary>
public class DxGridSelectionColumn : ComponentBase, IDisposable
{
	[CascadingParameter] internal DxGrid Grid { get; set; }
	[Parameter] public string Width { get; set; }

	protected override void OnInitialized() => Grid.SetSelectionColumn(this);
	protected override bool ShouldRender() => false;
	public void Dispose() => Grid.SetSelectionColumn(null);
}

/// <summary>A total shown in the footer under a column.</summary>
public class DxGridSummaryItem : ComponentBase, IGridSummaryItem, IDisposable
{
	[CascadingParameter] internal DxGrid Grid { get; set; }
	[Parameter] public string Name { get; set; }
	[Parameter] public string FieldName { get; set; }
	[Parameter] public string FooterColumnName { get; set; }
	[Parameter] public GridSummaryItemType SummaryType { get; set; }
	[Parameter] public string ValueDisplayFormat { get; set; }
	/// <summary>The text around the value, "{0}" standing for it.</summary>
	[Parameter] public string DisplayText { get; set; }

	protected override void OnInitialized() => Grid.AddSummaryItem(this);
	protected override bool ShouldRender() => false;
	public void Dispose() => Grid.RemoveSummaryItem(this);
}

/// <summary>The settings of a column's number editor.</summary>
public class DxSpinEditSettings : ComponentBase
{
	[CascadingParameter] internal DxGridDataColumn Column { get; set; }
	[Parameter] public object MinValue { get; set; }

	protected override void OnParametersSet() => Column.MinValue = MinValue;
	protected override bool ShouldRender() => false;
}
