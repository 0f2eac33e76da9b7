// Stand-in for the DevExpress list editor column: a column of a combo box's drop-down list.
using Microsoft.AspNetCore.Components;

namespace DevExpress.Blazor;

/// <summary>An editor whose drop-down list shows columns.</summary>
public interface IListEditorColumnOwner
{
	void AddColumn(DxListEditorColumn column);
}

public class DxListEditorColumn : ComponentBase
{
	[CascadingParameter] internal IListEditorColumnOwner Owner { get; set; }
	[Parameter] public string Caption { get; set; }
	[Parameter] public string FieldName { get; set; }
	[Parameter] public string Width { get; set; }
	/// <summary>Whether the typed text is looked for in this column.</summary>
	[Parameter] public bool SearchEnabled { get; set; } = true;

	protected override void OnInitialized() => Owner?.AddColumn(this);
}

/// <summary>What a list column's cell template is handed.</summary>
public class ListEditorColumnCellDisplayTemplateContext
{
	public DxListEditorColumn Column { get; init; }
	public object DataItem { get; init; }
	public object Value { get; init; }
	public string DisplayText { get; init; }
	public string HighlightedDisplayText => DisplayText;
}
