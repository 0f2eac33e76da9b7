// Stand-in for the DevExpress grid: shows Data by its columns, with unbound columns, display formats and texts,
// grouping by GroupIndex, sort by header click and a search box.
using System.Collections;
using Microsoft.AspNetCore.Components;

namespace DevExpress.Blazor;

public partial class DxGrid
{
	[Parameter] public object Data { get; set; }
	[Parameter] public RenderFragment Columns { get; set; }
	[Parameter] public string CssClass { get; set; }
	[Parameter] public bool AutoExpandAllGroupRows { get; set; }
	[Parameter] public bool ShowSearchBox { get; set; }
	[Parameter] public string SearchBoxNullText { get; set; }
	[Parameter] public bool TextWrapEnabled { get; set; } = true;
	/// <summary>All rows are drawn; the stand-in scrolls them in the page.</summary>
	[Parameter] public bool VirtualScrollingEnabled { get; set; }
	[Parameter] public GridFilterMenuButtonDisplayMode FilterMenuButtonDisplayMode { get; set; }
	[Parameter] public Action<GridCustomizeCellDisplayTextEventArgs> CustomizeCellDisplayText { get; set; }
	[Parameter] public Action<GridCustomizeElementEventArgs> CustomizeElement { get; set; }
	[Parameter] public Action<GridCustomizeFilterMenuEventArgs> CustomizeFilterMenu { get; set; }
	[Parameter] public Action<GridUnboundColumnDataEventArgs> UnboundColumnData { get; set; }
	[Parameter] public Action<GridCustomizeGroupValueDisplayTextEventArgs> CustomizeGroupValueDisplayText { get; set; }
	[Parameter] public object SelectedDataItem { get; set; }
	[Parameter] public EventCallback<object> SelectedDataItemChanged { get; set; }
	[Parameter] public bool AllowSelectRowByClick { get; set; }
	[Parameter] public GridSelectionMode SelectionMode { get; set; }

	private sealed class GridRow
	{
		public bool IsGroup;
		public int Level;
		public string Key;
		public DxGridDataColumn Column;
		public object Value;
		public string DisplayText;
		public object DataItem;
	}

	private readonly List<DxGridDataColumn> columns = new();
	private readonly HashSet<string> toggledGroups = new();
	private List<DxGridDataColumn> groupColumns = new();
	private List<DxGridDataColumn> dataColumns = new();
	private List<GridRow> rows = new();
	private readonly Dictionary<DxGridDataColumn, HashSet<object>> filters = new();
	private DxGridDataColumn filterMenuColumn;
	private DxGridDataColumn sortColumn;
	private bool sortAscending = true;
	private string searchText;

	internal void AddColumn(DxGridDataColumn column) { columns.Add(column); StateHasChanged(); }
	internal void RemoveColumn(DxGridDataColumn column) { columns.Remove(column); StateHasChanged(); }
	internal void ColumnChanged() => StateHasChanged();

	public object GetDataItem(int visibleIndex) => visibleIndex >= 0 && visibleIndex < rows.Count ? rows[visibleIndex].DataItem : null;

	private void BuildRows()
	{
		groupColumns = columns.Where(c => c.GroupIndex >= 0).OrderBy(c => c.GroupIndex).ToList();
		dataColumns = columns.Where(c => c.Visible && c.GroupIndex < 0).ToList();
		var items = AllItems.Where(item => filters.All(f => f.Value.Count == 0 || f.Value.Contains(ValueOf(item, f.Key))));
		if (!string.IsNullOrWhiteSpace(searchText))
			items = items.Where(item => dataColumns.Concat(groupColumns).Any(c =>
				DisplayText(item, -1, c, ValueOf(item, c)).Contains(searchText.Trim(), StringComparison.CurrentCultureIgnoreCase)));
		if (sortColumn != null)
			items = sortAscending ? items.OrderBy(i => ValueOf(i, sortColumn), ValueComparer.Instance) : items.OrderByDescending(i => ValueOf(i, sortColumn), ValueComparer.Instance);
		rows = new List<GridRow>();
		AddRows(items.ToList(), 0, string.Empty);
	}

	private void AddRows(List<object> items, int level, string parentKey)
	{
		if (level == groupColumns.Count)
		{
			rows.AddRange(items.Select(i => new GridRow { DataItem = i, Level = level }));
			return;
		}
		var column = groupColumns[level];
		var groups = items.GroupBy(i => ValueOf(i, column));
		foreach (var group in column.SortOrder == GridColumnSortOrder.Descending ? groups.OrderByDescending(g => g.Key, ValueComparer.Instance) : groups.OrderBy(g => g.Key, ValueComparer.Instance))
		{
			var key = parentKey + "/" + group.Key;
			var first = group.First();
			var e = new GridCustomizeGroupValueDisplayTextEventArgs { DataItem = first, FieldName = column.FieldName, Value = group.Key, DisplayText = DisplayText(first, -1, column, group.Key) };
			CustomizeGroupValueDisplayText?.Invoke(e);
			rows.Add(new GridRow { IsGroup = true, Level = level, Key = key, Column = column, Value = group.Key, DataItem = first, DisplayText = e.DisplayText });
			if (IsExpanded(key)) AddRows(group.ToList(), level + 1, key);
		}
	}

	private IEnumerable<object> AllItems => (Data as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>();

	/// <summary>The column's distinct values with their texts, as the filter menu offers them.</summary>
	private List<GridFilterMenuDataItem> FilterMenuItems(DxGridDataColumn column)
	{
		var items = AllItems.GroupBy(i => ValueOf(i, column))
			.Select(g => new GridFilterMenuDataItem { Value = g.Key, DisplayText = DisplayText(g.First(), -1, column, g.Key) })
			.OrderBy(i => i.DisplayText, StringComparer.CurrentCulture).ToList();
		CustomizeFilterMenu?.Invoke(new GridCustomizeFilterMenuEventArgs { DataColumn = column, DataItems = items });
		return items;
	}

	private void ToggleFilter(DxGridDataColumn column, object value)
	{
		if (!filters.TryGetValue(column, out var set)) filters[column] = set = new HashSet<object>();
		if (!set.Remove(value)) set.Add(value);
	}

	private object ValueOf(object item, DxGridDataColumn column)
	{
		if (!column.IsUnbound) return Support.GetValue(item, column.FieldName);
		var e = new GridUnboundColumnDataEventArgs { FieldName = column.FieldName, DataItem = item };
		UnboundColumnData?.Invoke(e);
		return e.Value;
	}

	private string DisplayText(object item, int visibleIndex, DxGridDataColumn column, object value)
	{
		var e = new GridCustomizeCellDisplayTextEventArgs { Grid = this, VisibleIndex = visibleIndex, FieldName = column.FieldName, DataItem = item, Value = value, DisplayText = Support.Format(value, column.DisplayFormat) };
		CustomizeCellDisplayText?.Invoke(e);
		return e.DisplayText ?? string.Empty;
	}

	private string CustomizeElementCss(GridElementType type, int visibleIndex, DxGridDataColumn column)
	{
		var e = new GridCustomizeElementEventArgs { Grid = this, VisibleIndex = visibleIndex, ElementType = type, Column = column };
		CustomizeElement?.Invoke(e);
		return e.CssClass;
	}

	private static string AlignmentCss(DxGridDataColumn column) => column.TextAlignment switch
	{
		GridTextAlignment.Left => "text-start",
		GridTextAlignment.Center => "text-center",
		GridTextAlignment.Right => "text-end",
		_ => null,
	};

	private bool IsExpanded(string key) => AutoExpandAllGroupRows != toggledGroups.Contains(key);

	private void Toggle(string key)
	{
		if (!toggledGroups.Remove(key)) toggledGroups.Add(key);
	}

	private async Task SelectRowAsync(object item)
	{
		if (!AllowSelectRowByClick || Equals(item, SelectedDataItem)) return;
		SelectedDataItem = item;
		await SelectedDataItemChanged.InvokeAsync(item);
	}

	private void Sort(DxGridDataColumn column)
	{
		sortAscending = sortColumn != column || !sortAscending;
		sortColumn = column;
	}

	/// <summary>Orders values of any type: nulls first, then by IComparable, else by text.</summary>
	private sealed class ValueComparer : IComparer<object>
	{
		public static readonly ValueComparer Instance = new();
		public int Compare(object x, object y) => x == null ? (y == null ? 0 : -1) : y == null ? 1
			: x is IComparable c && x.GetType() == y.GetType() ? c.CompareTo(y) : string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
	}

}
