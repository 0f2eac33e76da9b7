// Stand-in for the DevExpress grid column: registers with its grid and renders nothing itself.
using Microsoft.AspNetCore.Components;

namespace DevExpress.Blazor;

public class DxGridDataColumn : ComponentBase, IDisposable
{
	[CascadingParameter] internal DxGrid Grid { get; set; }

	[Parameter] public string Name { get; set; }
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
	/// <summary>The column's place among the columns that sort the rows at first; -1 for none.</summary>
	[Parameter] public int SortIndex { get; set; } = -1;
	[Parameter] public GridFilterMenuButtonDisplayMode FilterMenuButtonDisplayMode { get; set; }
	[Parameter] public bool ReadOnly { get; set; }
	[Parameter] public bool DataRowEditorVisible { get; set; } = true;
	/// <summary>The editor's settings (DxSpinEditSettings) for cell editing.</summary>
	[Parameter] public RenderFragment EditSettings { get; set; }
	[Parameter] public RenderFragment<GridDataColumnGroupRowTemplateContext> GroupRowTemplate { get; set; }
	[Parameter] public RenderFragment<GridDataColumnCellDisplayTemplateContext> CellDisplayTemplate { get; set; }
	/// <summary>The cell's own editor, bound to the edit model.</summary>
	[Parameter] public RenderFragment<GridDataColumnCellEditTemplateContext> CellEditTemplate { get; set; }

	/// <summary>True when UnboundType was given: the values come from the grid's UnboundColumnData.</summary>
	internal bool IsUnbound { get; private set; }
	/// <summary>The lowest value the cell editor takes, from the edit settings.</summary>
	internal object MinValue { get; set; }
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

	/// <summary>Renders only the edit settings, which hand their values to the column.</summary>
	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
	{
		builder.OpenComponent<CascadingValue<DxGridDataColumn>>(0);
		builder.AddComponentParameter(1, "Value", this);
		builder.AddComponentParameter(2, "IsFixed", true);
		builder.AddComponentParameter(3, "ChildContent", EditSettings);
		builder.CloseComponent();
	}

	public void Dispose() => Grid.RemoveColumn(this);
}
