// Stand-in for the DevExpress Blazor UI suite: the grid's interface, template contexts and event arguments.
namespace DevExpress.Blazor;

/// <summary>
/// The DevExpress IGrid has many more members, such as StartEditRowAsync and Reload; this stub's
/// interface has only these three.
/// </summary>
public interface IGrid
{
	/// <summary>The data item of a visible row; for a group row, the first data item of the group.</summary>
	object GetDataItem(int visibleIndex);
	/// <summary>A field's value (bound or unbound) in a visible row.</summary>
	object GetRowValue(int visibleIndex, string fieldName);
	object SelectedDataItem { get; }
}

public interface IGridSummaryItem
{
	string Name { get; }
	string FieldName { get; }
	GridSummaryItemType SummaryType { get; }
	string ValueDisplayFormat { get; }
}

public class GridToolbarTemplateContext
{
	public IGrid Grid { get; init; }
}

public class GridCustomSummaryEventArgs
{
	public IGridSummaryItem Item { get; init; }
	public GridCustomSummaryStage SummaryStage { get; internal set; }
	public bool IsTotalSummary { get; init; }
	public object DataItem { get; internal set; }
	public object FieldValue { get; internal set; }
	public object TotalValue { get; set; }
	public bool TotalValueReady { get; set; }
}

public class GridCustomizeSummaryDisplayTextEventArgs
{
	public IGridSummaryItem Item { get; init; }
	public object Value { get; init; }
	public bool IsTotalSummary { get; init; }
	public string DisplayText { get; set; }
}

public class GridEditStartEventArgs
{
	public object DataItem { get; init; }
	public bool Cancel { get; set; }
}

/// <summary>
/// The DevExpress GridCustomizeEditModelEventArgs also has IsNew, which tells a new row from an
/// existing one; this stub has no such property.
/// </summary>
public class GridCustomizeEditModelEventArgs
{
	public object DataItem { get; init; }
	public object EditModel { get; set; }
}

/// <summary>
/// The DevExpress GridEditModelSavingEventArgs also has IsNew and Cancel, which this stub leaves
/// out, so a handler here cannot stop the save.
/// </summary>
public class GridEditModelSavingEventArgs
{
	public object DataItem { get; init; }
	public object EditModel { get; init; }
}

public class GridEditCancelingEventArgs
{
	public object DataItem { get; init; }
	public object EditModel { get; init; }
}

/// <summary>The editor about to show for a cell: whether it may change the value.</summary>
public class GridCustomizeDataRowEditorEventArgs
{
	public object DataItem { get; init; }
	public string FieldName { get; init; }
	public bool ReadOnly { get; set; }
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

public class GridDataColumnCellEditTemplateContext
{
	public object DataItem { get; init; }
	public object EditModel { get; init; }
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
	public IDictionary<string, object> Attributes { get; } = new Dictionary<string, object>();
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
