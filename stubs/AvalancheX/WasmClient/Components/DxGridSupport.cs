// Stand-in for the AvalancheX framework: the grid and tree list texts every grid shares.
using DevExpress.Blazor;

namespace AvalancheX.WasmClient.Components;

public static class DxGridSupport
{
	/// <summary>A MinValue (the "no value" mark) shows as an empty cell.</summary>
	public static void CustomizeCellDisplayText(GridCustomizeCellDisplayTextEventArgs e)
	{
		if (IsBlank(e.Value)) e.DisplayText = string.Empty;
	}

	/// <summary>A MinValue shows as an empty tree list cell too.</summary>
	public static void CustomizeCellDisplayText(TreeListCustomizeCellDisplayTextEventArgs e)
	{
		if (IsBlank(e.Value)) e.DisplayText = string.Empty;
	}

	/// <summary>A cell's editor may change only a property the row allows to be written.</summary>
	public static void CustomizeDataRowEditor(GridCustomizeDataRowEditorEventArgs e)
	{
		if (e.DataItem is AvalancheX.Business.BusinessBase item && !item.CanWriteProperty(e.FieldName)) e.ReadOnly = true;
	}

	/// <summary>A blank value is offered in the filter menu under the blanks text.</summary>
	public static void CustomizeFilterMenu(GridCustomizeFilterMenuEventArgs e)
	{
		foreach (var item in e.DataItems.Where(i => IsBlank(i.Value)))
			item.DisplayText = Properties.Resources.DxGrid_FilterMenu_Blanks;
	}

	private static bool IsBlank(object value) => value switch
	{
		null => true,
		int i => i == int.MinValue,
		decimal d => d == decimal.MinValue,
		DateTime d => d == DateTime.MinValue,
		string s => s.Length == 0,
		_ => false,
	};
}

/// <summary>The tree list texts every tree list shares.</summary>
public static class DxTreeListSupport
{
	public static void CustomizeCellDisplayText(TreeListCustomizeCellDisplayTextEventArgs e) => DxGridSupport.CustomizeCellDisplayText(e);
}
