// Stand-in for the DevExpress Blazor UI suite: what the combo box hands its templates.
using Microsoft.AspNetCore.Components;

namespace DevExpress.Blazor;

public class ComboBoxEditBoxDisplayTemplateContext<TData, TValue>
{
	public ComboBoxEditBoxDisplayTemplateContext(TData dataItem) => DataItem = dataItem;
	public TData DataItem { get; }
}

/// <summary>The combo box's drop-down button among its editor buttons; the stand-in's select opens the list itself.</summary>
public class DxComboBoxDropDownButton : ComponentBase { }
