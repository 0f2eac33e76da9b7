// Stand-in for the DevExpress grid: shows Data by its columns, with unbound columns, display formats and texts,
// grouping by GroupIndex, sort by header click, a search box, filter menus, selection, cell editing and totals.
using System.Collections;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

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
	[Parameter] public IReadOnlyList<object> SelectedDataItems { get; set; }
	[Parameter] public EventCallback<IReadOnlyList<object>> SelectedDataItemsChanged { get; set; }
	/// <summary>Rows are told apart by reference; the key field is kept for the caller.</summary>
	[Parameter] public string KeyFieldName { get; set; }
	[Parameter] public GridEditMode EditMode { get; set; }
	/// <summary>Cell editing commits each cell on its own, so there are no edit form buttons.</summary>
	[Parameter] public bool EditFormButtonsVisible { get; set; }
	[Parameter] public EventCallback<GridEditStartEventArgs> EditStart { get; set; }
	[Parameter] public EventCallback<GridCustomizeEditModelEventArgs> CustomizeEditModel { get; set; }
	[Parameter] public EventCallback<GridEditModelSavingEventArgs> EditModelSaving { get; set; }
	[Parameter] public EventCallback<GridEditCancelingEventArgs> EditCanceling { get; set; }
	[Parameter] public Action<GridCustomizeDataRowEditorEventArgs> CustomizeDataRowEditor { get; set; }
	/// <summary>Validators placed in the edit context of the cell being edited.</summary>
	[Parameter] public RenderFragment CustomValidators { get; set; }
	[Parameter] public RenderFragment TotalSummary { get; set; }
	[Parameter] public Action<GridCustomSummaryEventArgs> CustomSummary { get; set; }
	[Parameter] public Action<GridCustomizeSummaryDisplayTextEventArgs> CustomizeSummaryDisplayText { get; set; }
	[Parameter] public RenderFragment<GridToolbarTemplateContext> ToolbarTemplate { get; set; }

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
	private readonly List<DxGridSummaryItem> summaryItems = new();
	private DxGridSelectionColumn selectionColumn;
	private object editingItem, editModel;
	private DxGridDataColumn editingColumn;
	private EditContext editContext;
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
	internal void AddSummaryItem(DxGridSummaryItem item) { summaryItems.Add(item); StateHasChanged(); }
	internal void RemoveSummaryItem(DxGridSummaryItem item) { summaryItems.Remove(item); StateHasChanged(); }
	internal void SetSelectionColumn(DxGridSelectionColumn column) { selectionColumn = column; StateHasChanged(); }

	public object GetRowValue(int visibleIndex, string fieldName) => ValueOf(GetDataItem(visibleIndex), fieldName);

	public object GetDataItem(int visibleIndex) => visibleIndex >= 0 && visibleIndex < rows.Count ? rows[visibleIndex].DataItem : null;

	private void BuildRows()
	{
		groupColumns = columns.Where(c => c.GroupIndex >= 0).OrderBy(c => c.GroupIndex).ToList();
		dataColumns = columns.Where(c => c.Visible && c.GroupIndex < 0).ToList();
		var items = AllItems.Where(item => filters.All(f => f.Value.Count == 0 || f.Value.Contains(ValueOf(item, f.Key))));
		// This stub matches the whole trimmed text as one substring of any column's display text.
		// DevExpress by default splits the search text into words.
		if (!string.IsNullOrWhiteSpace(searchText))
			items = items.Where(item => dataColumns.Concat(groupColumns).Any(c =>
				DisplayText(item, -1, c, ValueOf(item, c)).Contains(searchText.Trim(), StringComparison.CurrentCultureIgnoreCase)));
		// Until a header is clicked, the columns with a SortIndex sort the rows.
		foreach (var column in sortColumn == null ? columns.Where(c => c.SortIndex >= 0).OrderByDescending(c => c.SortIndex) : Enumerable.Empty<DxGridDataColumn>())
			items = column.SortOrder == GridColumnSortOrder.Descending ? items.OrderByDescending(i => ValueOf(i, column), ValueComparer.Instance) : items.OrderBy(i => ValueOf(i, column), ValueComparer.Instance);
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

	private object ValueOf(object item, string fieldName) =>
		columns.FirstOrDefault(c => c.FieldName == fieldName) is { } column ? ValueOf(item, column) : Support.GetValue(item, fieldName);

	private GridCustomizeElementEventArgs CustomizeElementArgs(GridElementType type, int visibleIndex, DxGridDataColumn column)
	{
		var e = new GridCustomizeElementEventArgs { Grid = this, VisibleIndex = visibleIndex, ElementType = type, Column = column };
		CustomizeElement?.Invoke(e);
		return e;
	}

	private bool HasFilterMenu(DxGridDataColumn column) => column.FilterMenuButtonDisplayMode switch
	{
		GridFilterMenuButtonDisplayMode.Always or GridFilterMenuButtonDisplayMode.CheckedItemsAndButton => true,
		GridFilterMenuButtonDisplayMode.Never => false,
		_ => FilterMenuButtonDisplayMode is GridFilterMenuButtonDisplayMode.Always or GridFilterMenuButtonDisplayMode.CheckedItemsAndButton,
	};

	private bool IsSelected(object item) => SelectedDataItems?.Contains(item) == true;

	private async Task SelectAsync(object item, bool selected)
	{
		var list = (SelectedDataItems ?? Array.Empty<object>()).Where(i => !Equals(i, item)).ToList();
		if (selected) list.Add(item);
		SelectedDataItems = list;
		await SelectedDataItemsChanged.InvokeAsync(list);
	}

	private async Task SelectAllAsync(bool selected)
	{
		SelectedDataItems = selected ? rows.Where(r => !r.IsGroup).Select(r => r.DataItem).ToList() : Array.Empty<object>();
		await SelectedDataItemsChanged.InvokeAsync(SelectedDataItems);
	}

	private bool IsEditing(object item, DxGridDataColumn column) => editingColumn == column && ReferenceEquals(editingItem, item);

	/// <summary>Starts editing a cell: EditStart may refuse; CustomizeEditModel may give the model edited (else the row).</summary>
	private async Task StartEditAsync(object item, DxGridDataColumn column)
	{
		// Editing starts only in GridEditMode.EditCell in this stub. DevExpress also edits in its
		// EditForm, PopupEditForm and EditRow modes.
		if (EditMode != GridEditMode.EditCell || column.ReadOnly || !column.DataRowEditorVisible || column.IsUnbound || IsEditing(item, column)) return;
		var start = new GridEditStartEventArgs { DataItem = item };
		await EditStart.InvokeAsync(start);
		if (start.Cancel) return;
		var customize = new GridCustomizeEditModelEventArgs { DataItem = item, EditModel = item };
		await CustomizeEditModel.InvokeAsync(customize);
		(editingItem, editingColumn, editModel) = (item, column, customize.EditModel ?? item);
		editContext = new EditContext(editModel);
		// A cell's own editor commits through the edit context.
		if (column.CellEditTemplate != null) editContext.OnFieldChanged += (_, _) => _ = SaveEditAsync();
	}

	private RenderFragment CellEditor(object item, DxGridDataColumn column) => builder =>
	{
		var property = editModel.GetType().GetProperty(column.FieldName);
		var customize = new GridCustomizeDataRowEditorEventArgs { DataItem = item, FieldName = column.FieldName, ReadOnly = property?.CanWrite != true };
		CustomizeDataRowEditor?.Invoke(customize);
		var numeric = Type.GetTypeCode(Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType) is >= TypeCode.SByte and <= TypeCode.Decimal;
		var field = new FieldIdentifier(editModel, column.FieldName);
		builder.OpenComponent<CascadingValue<EditContext>>(0);
		builder.AddComponentParameter(1, "Value", editContext);
		builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(b =>
		{
			b.AddContent(0, CustomValidators);
			if (column.CellEditTemplate != null)
			{
				b.OpenElement(11, "div");
				b.AddEventStopPropagationAttribute(12, "onclick", true);
				b.AddContent(13, column.CellEditTemplate(new GridDataColumnCellEditTemplateContext { DataItem = item, EditModel = editModel }));
				b.CloseElement();
				return;
			}
			// Without a CellEditTemplate, this stub draws a plain HTML input, number or text
			// according to the property's type. DevExpress draws its own editors picked by the
			// column's data type, such as DxSpinEdit for numbers or DxDateEdit for dates.
			b.OpenElement(1, "input");
			b.AddAttribute(2, "class", "form-control form-control-sm dx-grid-cell-editor" + (editContext.GetValidationMessages(field).Any() ? " is-invalid" : null));
			b.AddAttribute(3, "type", numeric ? "number" : "text");
			b.AddAttribute(4, "step", "any");
			b.AddAttribute(5, "min", column.MinValue == null ? null : Support.ToInvariant(column.MinValue));
			b.AddAttribute(6, "value", Support.ToInvariant(property.GetValue(editModel)));
			b.AddAttribute(7, "readonly", customize.ReadOnly);
			b.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => CommitEditAsync(property, e.Value?.ToString())));
			b.AddAttribute(9, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, e => e.Key == "Escape" ? CancelEditAsync() : Task.CompletedTask));
			b.AddEventStopPropagationAttribute(10, "onclick", true);
			b.CloseElement();
		}));
		builder.CloseComponent();
	};

	/// <summary>Writes the typed value (not below the editor's MinValue) to the edit model; a valid edit ends with EditModelSaving.</summary>
	private async Task CommitEditAsync(System.Reflection.PropertyInfo property, string text)
	{
		if (!Support.TryParse(text, property.PropertyType, out var value)) return;
		if (editingColumn.MinValue != null && value is IComparable c && c.CompareTo(Convert.ChangeType(editingColumn.MinValue, value.GetType())) < 0)
			value = Convert.ChangeType(editingColumn.MinValue, value.GetType());
		property.SetValue(editModel, value);
		editContext.NotifyFieldChanged(new FieldIdentifier(editModel, property.Name));
		await SaveEditAsync();
	}

	/// <summary>A valid edit ends with EditModelSaving.</summary>
	private async Task SaveEditAsync()
	{
		if (editContext == null || editContext.GetValidationMessages().Any() || editModel is System.ComponentModel.INotifyDataErrorInfo { HasErrors: true }) return;
		var saving = new GridEditModelSavingEventArgs { DataItem = editingItem, EditModel = editModel };
		EndEdit();
		await EditModelSaving.InvokeAsync(saving);
	}

	private async Task CancelEditAsync()
	{
		var canceling = new GridEditCancelingEventArgs { DataItem = editingItem, EditModel = editModel };
		EndEdit();
		await EditCanceling.InvokeAsync(canceling);
	}

	private void EndEdit() => (editingItem, editingColumn, editModel, editContext) = (null, null, null, null);

	/// <summary>The footer text of a total: a sum or count over the shown rows, or the CustomSummary handler's value.</summary>
	private string SummaryText(DxGridSummaryItem item)
	{
		var items = rows.Where(r => !r.IsGroup).Select(r => r.DataItem).ToList();
		object value;
		if (item.SummaryType == GridSummaryItemType.Custom)
		{
			var e = new GridCustomSummaryEventArgs { Item = item, IsTotalSummary = true, SummaryStage = GridCustomSummaryStage.Start };
			CustomSummary?.Invoke(e);
			foreach (var dataItem in items)
			{
				(e.SummaryStage, e.DataItem, e.FieldValue) = (GridCustomSummaryStage.Calculate, dataItem, ValueOf(dataItem, item.FieldName));
				CustomSummary?.Invoke(e);
			}
			(e.SummaryStage, e.DataItem, e.FieldValue) = (GridCustomSummaryStage.Finalize, null, null);
			CustomSummary?.Invoke(e);
			value = e.TotalValue;
		}
		else
		{
			// This stub leaves null, int.MinValue and decimal.MinValue out of Sum, Min, Max and
			// Avg. DevExpress treats int.MinValue and decimal.MinValue as ordinary numbers.
			var values = items.Select(i => ValueOf(i, item.FieldName)).Where(v => v != null && !v.Equals(decimal.MinValue) && !v.Equals(int.MinValue)).Select(Convert.ToDecimal).ToList();
			value = item.SummaryType switch
			{
				GridSummaryItemType.Count => items.Count,
				GridSummaryItemType.Min => values.DefaultIfEmpty().Min(),
				GridSummaryItemType.Max => values.DefaultIfEmpty().Max(),
				GridSummaryItemType.Avg => values.Count == 0 ? 0m : values.Average(),
				_ => values.Sum(),
			};
		}
		var display = new GridCustomizeSummaryDisplayTextEventArgs
		{
			Item = item,
			Value = value,
			IsTotalSummary = true,
			DisplayText = string.Format(item.DisplayText ?? "{0}", Support.Format(value, item.ValueDisplayFormat)),
		};
		CustomizeSummaryDisplayText?.Invoke(display);
		return display.DisplayText;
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
