// Stand-in for the DevExpress Blazor UI suite: the grid's interface, template contexts and event arguments.
namespace DevExpress.Blazor;

public interface IGrid
{
	/// <summary>The data item of a visible row; for a group row, the first data item of the group.</summary>
	object GetDataItem(int visibleIndex);
}

public class GridDataColumnGroupRowTemplateContext
{
	public IGrid Grid { get; init; }
	public int VisibleIndex { get; init; }
	public string ColumnCaption { get; init; }
	public object GroupValue { get; init; }
	public string GroupValueDisplayText { get; init; }
}

public class GridDataColumnCellDisplayTemplateContext
{
	public IGrid Grid { get; init; }
	public int VisibleIndex { get; init; }
	public object DataItem { get; init; }
	public object Value { get; init; }
	public string DisplayText { get; init; }
}

public class GridCustomizeCellDisplayTextEventArgs
{
	public IGrid Grid { get; init; }
	public int VisibleIndex { get; init; }
	public string FieldName { get; init; }
	public object DataItem { get; init; }
	public object Value { get; init; }
	public string DisplayText { get; set; }
}

public class GridCustomizeElementEventArgs
{
	public IGrid Grid { get; init; }
	public int VisibleIndex { get; init; }
	public GridElementType ElementType { get; init; }
	public DxGridDataColumn Column { get; init; }
	public string CssClass { get; set; }
}

public class GridCustomizeGroupValueDisplayTextEventArgs
{
	internal object DataItem { get; init; }
	public string FieldName { get; init; }
	public object Value { get; init; }
	public string DisplayText { get; set; }

	/// <summary>A field of the group's first row.</summary>
	public object GetRowValue(string fieldName) => Support.GetValue(DataItem, fieldName);
}

public class GridFilterMenuDataItem
{
	public object Value { get; init; }
	public string DisplayText { get; set; }
}

public class GridCustomizeFilterMenuEventArgs
{
	public DxGridDataColumn DataColumn { get; init; }
	public IEnumerable<GridFilterMenuDataItem> DataItems { get; init; }
}

public class GridUnboundColumnDataEventArgs
{
	public string FieldName { get; init; }
	public object DataItem { get; init; }
	public object Value { get; set; }
}

/// <summary>What a toolbar item's click hands its handler.</summary>
public class ToolbarItemClickEventArgs { }
