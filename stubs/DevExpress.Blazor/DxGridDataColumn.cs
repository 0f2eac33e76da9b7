// Stand-in for the DevExpress grid column: registers with its grid and renders nothing itself.
using Microsoft.AspNetCore.Components;

namespace DevExpress.Blazor;

public class DxGridDataColumn : ComponentBase, IDisposable
{
	[CascadingParameter] internal DxGrid Grid { get; set; }

	[Parameter] public string Caption { get; set; }
	[Parameter] public string FieldName { get; set; }
	[Parameter] public int GroupIndex { get; set; } = -1;
	[Parameter] public bool Visible { get; set; } = true;
	[Parameter] public string Width { get; set; }
	[Parameter] public string DisplayFormat { get; set; }
	[Parameter] public GridUnboundColumnType UnboundType { get; set; }
	[Parameter] public GridTextAlignment TextAlignment { get; set; }
	/// <summary>The order of the column's groups.</summary>
	[Parameter] public GridColumnSortOrder SortOrder { get; set; }
	[Parameter] public RenderFragment<GridDataColumnGroupRowTemplateContext> GroupRowTemplate { get; set; }
	[Parameter] public RenderFragment<GridDataColumnCellDisplayTemplateContext> CellDisplayTemplate { get; set; }

	/// <summary>True when UnboundType was given: the values come from the grid's UnboundColumnData.</summary>
	internal bool IsUnbound { get; private set; }
	private string snapshot;

	public override Task SetParametersAsync(ParameterView parameters)
	{
		IsUnbound |= parameters.TryGetValue<GridUnboundColumnType>(nameof(UnboundType), out _);
		return base.SetParametersAsync(parameters);
	}

	protected override void OnInitialized() => Grid.AddColumn(this);

	protected override void OnParametersSet()
	{
		// The grid draws again only when a setting that changes its table changed.
		var now = string.Join("|", Caption, FieldName, GroupIndex, Visible, Width, DisplayFormat, IsUnbound, SortOrder);
		if (snapshot != null && snapshot != now) Grid.ColumnChanged();
		snapshot = now;
	}

	protected override bool ShouldRender() => false;

	public void Dispose() => Grid.RemoveColumn(this);
}
