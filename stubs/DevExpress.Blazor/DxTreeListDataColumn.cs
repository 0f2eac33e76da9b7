// Stand-in for the DevExpress tree list column: registers with its tree list and renders nothing itself.
using Microsoft.AspNetCore.Components;

namespace DevExpress.Blazor;

public class DxTreeListDataColumn : ComponentBase
{
	[CascadingParameter] internal DxTreeList TreeList { get; set; }
	[Parameter] public string FieldName { get; set; }
	[Parameter] public string Caption { get; set; }
	[Parameter] public string Width { get; set; }
	[Parameter] public string DisplayFormat { get; set; }

	protected override void OnInitialized() => TreeList?.AddColumn(this);
}

/// <summary>The text a tree list cell shows, which the handler may change.</summary>
public class TreeListCustomizeCellDisplayTextEventArgs
{
	public object DataItem { get; init; }
	public string FieldName { get; init; }
	public object Value { get; init; }
	public string DisplayText { get; set; }
}
