/*
 * Builds the render fragments for a two-pane grid layout: two column definitions, one row
 * definition, and the two items that fill the row. The left item is a single-select grid over the
 * property collection. Its selection is written to CurrentItemProp. The right item reads
 * CurrentItemProp each time it renders and, when it is set, shows a form with read-only name, unit
 * and type fields plus one value editor picked by IDPropType. Both items share CurrentItemProp, so
 * selecting a grid row changes the form on the next render. Every caption comes from the fn
 * delegate, called with a field key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using BRATEREX.WebClient.Views.BELSADEX.Properties;
using VECTONX.Library.Item;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Item.Components
{
	public partial class ItemPropValue
	{
		#region Control Personalizado

		#region CreateDxGridLayout(...)

		/// <summary>
		/// Emits two DxGridLayoutColumn definitions with default settings. The items built in
		/// CreateDxGridLayoutItem refer to them by index as Column 0 and Column 1.
		/// </summary>
		private RenderFragment CreateDxGridLayout() => __builder =>
		{
			// The integer given to each builder call is a sequence number that Blazor uses to
			// match frames between renders. Each call site keeps its own fixed number, and the
			// numbers here do not repeat across the fragments in this file.
			__builder.OpenComponent<DxGridLayoutColumn>(3);
			__builder.CloseComponent();
			__builder.AddMarkupContent(4, "\r\n\t\t\t");
			__builder.OpenComponent<DxGridLayoutColumn>(5);
			__builder.CloseComponent();
		};

		#endregion CreateDxGridLayout(...)

		#region CreateDxGridLayoutRow(...)

		/// <summary>
		/// Emits the single row definition that both items place themselves in as Row 0.
		/// </summary>
		private RenderFragment CreateDxGridLayoutRow() => __builder2 =>
		{
			__builder2.OpenComponent<DxGridLayoutRow>(7);
			__builder2.CloseComponent();
		};

		#endregion CreateDxGridLayoutRow(...)

		#region CreateDxGridLayoutItem(...)

		/// <summary>
		/// collection supplies the grid rows, and fn turns a field key into caption text; for
		/// example fn("NameProp") gives the caption for the name column in both the grid and the
		/// form. Both layout items are returned in one fragment.
		/// </summary>
		private RenderFragment CreateDxGridLayoutItem(ItemPropCollection collection, Func<string, string> fn) => __builder2 =>
		{
			__builder2.OpenComponent<DxGridLayoutItem>(9);
			__builder2.AddComponentParameter(10, "Column", 0);
			__builder2.AddComponentParameter(11, "Row", 0);
			__builder2.AddComponentParameter(12, "Template", new RenderFragment(__builder3 =>
			{
				__builder3.OpenComponent<DxGrid>(13);
				__builder3.AddComponentParameter(14, "Data", collection);
				// The grid takes its selected row from CurrentItemProp, and the
				// SelectedDataItemChanged handler below writes the choice back, which closes the
				// two-way loop.
				__builder3.AddComponentParameter(15, "SelectedDataItem", CurrentItemProp);
				__builder3.AddComponentParameter(16, "AllowSelectRowByClick", true);
				__builder3.AddComponentParameter(17, "CssClass", "h-100");
				__builder3.AddComponentParameter(18, "FilterMenuButtonDisplayMode", DevExpress.Blazor.GridFilterMenuButtonDisplayMode.Always);
				__builder3.AddComponentParameter(19, "SelectionMode", DevExpress.Blazor.GridSelectionMode.Single);
				__builder3.AddComponentParameter(20, "TextWrapEnabled", false);
				__builder3.AddComponentParameter(21, "VirtualScrollingEnabled", true);
				__builder3.AddComponentParameter(22, "CustomizeCellDisplayText", new Action<DevExpress.Blazor.GridCustomizeCellDisplayTextEventArgs>(AvalancheX.WasmClient.Components.DxGridSupport.CustomizeCellDisplayText));
				__builder3.AddComponentParameter(23, "SelectedDataItemChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<object>(this, obj =>
				{
					// Each selected row is cast to ItemProp. A null selection casts to null, which
					// hides the form on the right.
					CurrentItemProp = (ItemProp)obj;
				}));
				__builder3.AddAttribute(24, "Columns", new RenderFragment(__builder4 =>
				{
					__builder4.OpenComponent<DxGridDataColumn>(25);
					__builder4.AddComponentParameter(26, "Caption", fn("NameProp"));
					__builder4.AddComponentParameter(27, "FieldName", "NameProp");
					__builder4.CloseComponent();
					__builder4.AddMarkupContent(28, "\r\n\t\t\t\t\t\t\t");
					__builder4.OpenComponent<DxGridDataColumn>(29);
					__builder4.AddComponentParameter(30, "Caption", fn("Value"));
					// The value column reads FormattedValue, while its caption uses the "Value"
					// key.
					__builder4.AddComponentParameter(31, "FieldName", "FormattedValue");
					__builder4.CloseComponent();
					__builder4.AddMarkupContent(32, "\r\n\t\t\t\t\t\t\t");
					__builder4.OpenComponent<DxGridDataColumn>(33);
					__builder4.AddComponentParameter(34, "Caption", fn("NameUnit"));
					__builder4.AddComponentParameter(35, "FieldName", "NameUnit");
					__builder4.CloseComponent();
				}));
				__builder3.CloseComponent();
			}));
			__builder2.CloseComponent();
			__builder2.AddMarkupContent(36, "\r\n\t\t\t");
			__builder2.OpenComponent<DxGridLayoutItem>(37);
			__builder2.AddComponentParameter(38, "Column", 1);
			__builder2.AddComponentParameter(39, "Row", 0);
			__builder2.AddComponentParameter(40, "CssClass", "overflow-x-hidden overflow-y-auto");
			__builder2.AddComponentParameter(41, "Template", new RenderFragment(__builder3 =>
			{
				// When no row is selected, this template adds nothing and the right cell stays
				// empty.
				if (CurrentItemProp is not null)
				{
					var obj = CurrentItemProp;
					// A new binder wraps the current item on every render of this template. The
					// integer and decimal editors read and write through it instead of through
					// obj.
					var binder = new ItemPropBinder(obj);
					__builder3.OpenComponent<DxFormLayout>(42);
					__builder3.AddComponentParameter(43, "Data", obj);
					__builder3.AddAttribute(44, "ChildContent", new RenderFragment(__builder4 =>
					{
						__builder4.OpenComponent<DxFormLayoutItem>(45);
						__builder4.AddComponentParameter(46, "Caption", fn("NameProp"));
						__builder4.AddComponentParameter(47, "Field", "NameProp");
						__builder4.AddComponentParameter(48, "ReadOnly", true);
						__builder4.AddComponentParameter(49, "ColSpanMd", 12);
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(50, "\r\n\t\t\t\t\t\t\t");
						__builder4.OpenComponent<DxFormLayoutItem>(51);
						__builder4.AddComponentParameter(52, "Caption", fn("IDUnit"));
						__builder4.AddComponentParameter(53, "ColSpanMd", 12);
						__builder4.AddComponentParameter(54, "BeginRow", true);
						// The unit and type fields show a read-only combo box over the dial lists,
						// so the stored ID appears as the matching Name entry; context is not
						// used.
						__builder4.AddComponentParameter(55, "ChildContent", (RenderFragment<object>)(context => __builder5 =>
						{
							__builder5.OpenComponent<DxComboBox<AvalancheX.Tools.DialEntry, int>>(56);
							__builder5.AddComponentParameter(57, "Data", PropUnitDial);
							__builder5.AddComponentParameter(58, "ValueFieldName", "ID");
							__builder5.AddComponentParameter(59, "TextFieldName", "Name");
							__builder5.AddComponentParameter(60, "Value", obj.IDUnit);
							__builder5.AddComponentParameter(61, "ReadOnly", true);
							__builder5.CloseComponent();
						}));
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(62, "\r\n\t\t\t\t\t\t\t");
						__builder4.OpenComponent<DxFormLayoutItem>(63);
						__builder4.AddComponentParameter(64, "Caption", fn("IDPropType"));
						__builder4.AddComponentParameter(65, "ColSpanMd", 12);
						__builder4.AddComponentParameter(66, "BeginRow", true);
						__builder4.AddComponentParameter(67, "ChildContent", (RenderFragment<object>)(context => __builder5 =>
						{
							__builder5.OpenComponent<DxComboBox<AvalancheX.Tools.DialEntry, int>>(68);
							__builder5.AddComponentParameter(69, "Data", PropTypeDial);
							__builder5.AddComponentParameter(70, "ValueFieldName", "ID");
							__builder5.AddComponentParameter(71, "TextFieldName", "Name");
							__builder5.AddComponentParameter(72, "Value", obj.IDPropType);
							__builder5.AddComponentParameter(73, "ReadOnly", true);
							__builder5.CloseComponent();
						}));
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(74, "\r\n\t\t\t\t\t\t\t");
						__builder4.OpenComponent<DxFormLayoutItem>(75);
						__builder4.AddComponentParameter(76, "Caption", fn("Value"));
						__builder4.AddComponentParameter(77, "ColSpanMd", 12);
						__builder4.AddComponentParameter(78, "BeginRow", true);
						__builder4.AddComponentParameter(79, "Template", (RenderFragment<object>)(context => __builder5 =>
						{
							// IDPropType picks the value editor. For example, 3 renders a decimal
							// spin edit bound to binder.RValue, and 7 renders a multi-select list.
							// Any value outside 1 to 7 reaches default and renders no editor,
							// leaving the Value form item empty.
							switch (obj.IDPropType)
							{
								case 1: // Texto
									__builder5.OpenComponent<DxTextBox>(80);
									// Every editor turns read-only when CanWriteProperty returns
									// false for the property it edits, and this is checked again
									// on each render.
									__builder5.AddComponentParameter(81, "ReadOnly", obj.CanWriteProperty(nameof(obj.Value)).Equals(false));
									__builder5.AddComponentParameter(82, "Text", obj.Value);
									// Text edits go straight into obj.Value. The expression
									// identifies the bound field to the editor.
									__builder5.AddComponentParameter(83, "TextChanged", EventCallback.Factory.Create<string>(this, __value => obj.Value = __value));
									__builder5.AddComponentParameter(84, "TextExpression", (Expression<Func<string>>)(() => obj.Value));
									__builder5.CloseComponent();
									break;

								case 2: // Entero
									__builder5.OpenComponent<DxSpinEdit<int?>>(85);
									// The N0 mask displays whole numbers with group separators and
									// no decimal places.
									__builder5.AddComponentParameter(86, "Mask", "N0");
									__builder5.AddComponentParameter(87, "ReadOnly", obj.CanWriteProperty(nameof(obj.IValue)).Equals(false));
									__builder5.AddComponentParameter(88, "Value", binder.IValue);
									// Integer edits pass through binder.IValue, while the
									// permission check above is made against obj.IValue.
									__builder5.AddComponentParameter(89, "ValueChanged", EventCallback.Factory.Create<int?>(this, __value => binder.IValue = __value));
									__builder5.AddComponentParameter(90, "ValueExpression", (Expression<Func<int?>>)(() => binder.IValue));
									__builder5.CloseComponent();
									break;

								case 3: // Decimal
									__builder5.OpenComponent<DxSpinEdit<decimal?>>(91);
									__builder5.AddComponentParameter(92, "ReadOnly", obj.CanWriteProperty(nameof(obj.RValue)).Equals(false));
									__builder5.AddComponentParameter(93, "Value", binder.RValue);
									// Decimal edits pass through binder.RValue in the same way,
									// with the permission checked against obj.RValue.
									__builder5.AddComponentParameter(94, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, __value => binder.RValue = __value));
									__builder5.AddComponentParameter(95, "ValueExpression", (Expression<Func<decimal?>>)(() => binder.RValue));
									__builder5.CloseComponent();
									break;

								case 4: // DateTime
									__builder5.OpenComponent<DxDateEdit<DateTime>>(96);
									// The "g" format shows the short date followed by the short
									// time.
									__builder5.AddComponentParameter(97, "DisplayFormat", "g");
									// Setting MinDate to DateTime.MinValue lets the editor accept
									// any date down to the earliest DateTime.
									__builder5.AddComponentParameter(98, "MinDate", DateTime.MinValue);
									__builder5.AddComponentParameter(99, "ReadOnly", obj.CanWriteProperty(nameof(obj.DValue)).Equals(false));
									__builder5.AddComponentParameter(100, "Date", obj.DValue);
									// Unlike the other editors, this one binds a non-nullable
									// DateTime, so it always holds a date value.
									__builder5.AddComponentParameter(101, "DateChanged", EventCallback.Factory.Create<DateTime>(this, __value => obj.DValue = __value));
									__builder5.AddComponentParameter(102, "DateExpression", (Expression<Func<DateTime>>)(() => obj.DValue));
									__builder5.CloseComponent();
									break;

								case 5: // Booleano
									__builder5.OpenComponent<DxCheckBox<bool?>>(103);
									__builder5.AddComponentParameter(104, "ReadOnly", obj.CanWriteProperty(nameof(obj.BValue)).Equals(false));
									__builder5.AddComponentParameter(105, "Checked", obj.BValue);
									__builder5.AddComponentParameter(106, "CheckedChanged", EventCallback.Factory.Create<bool?>(this, __value => obj.BValue = __value));
									__builder5.AddComponentParameter(107, "CheckedExpression", (Expression<Func<bool?>>)(() => obj.BValue));
									__builder5.AddComponentParameter(108, "ChildContent", (RenderFragment)(__builder6 =>
									{
										// The check box label comes from the resource file rather
										// than from fn.
										__builder6.AddContent(109, Resources.ItemPropValue_BValue);
									}));
									__builder5.CloseComponent();
									break;

								case 6: // Selección
									// Single selection among the item's own
									// ItemPropValueCollection. The IDPropValue of the chosen entry
									// is stored in IDSelectedPropValue, and NamePropValue is the
									// text shown.
									__builder5.OpenComponent<DxComboBox<VECTONX.Library.Item.ItemPropValue, int>>(110);
									__builder5.AddComponentParameter(111, "Data", obj.ItemPropValueCollection);
									__builder5.AddComponentParameter(112, "TextFieldName", "NamePropValue");
									__builder5.AddComponentParameter(113, "ValueFieldName", "IDPropValue");
									__builder5.AddComponentParameter(114, "ReadOnly", obj.CanWriteProperty(nameof(obj.IDSelectedPropValue)).Equals(false));
									__builder5.AddComponentParameter(115, "Value", obj.IDSelectedPropValue);
									__builder5.AddComponentParameter(116, "ValueChanged", EventCallback.Factory.Create<int>(this, __value => obj.IDSelectedPropValue = __value));
									__builder5.AddComponentParameter(117, "ValueExpression", (Expression<Func<int>>)(() => obj.IDSelectedPropValue));
									__builder5.CloseComponent();
									break;

								case 7: // Selección múltiple
									__builder5.OpenComponent<DxListBox<VECTONX.Library.Item.ItemPropValue, int>>(118);
									__builder5.AddComponentParameter(119, "Data", obj.ItemPropValueCollection);
									__builder5.AddComponentParameter(120, "TextFieldName", "NamePropValue");
									__builder5.AddComponentParameter(121, "ValueFieldName", "IDPropValue");
									// The current selection is passed as a sequence of IDPropValue
									// integers.
									__builder5.AddComponentParameter(122, "Values", obj.IDSelectedPropValueList.AsEnumerable());
									// The incoming values are copied into a new array with
									// ToArray, so the stored list does not depend on the
									// enumerable the list box hands back.
									__builder5.AddComponentParameter(123, "ValuesChanged", EventCallback.Factory.Create<IEnumerable<int>>(this, values => obj.IDSelectedPropValueList = values.ToArray()));
									__builder5.AddComponentParameter(124, "SelectionMode", ListBoxSelectionMode.Multiple);
									__builder5.AddComponentParameter(125, "ShowCheckboxes", true);
									// Read-only is checked against IDSelectedPropValueList, the
									// same property the selection writes to.
									__builder5.AddComponentParameter(126, "ReadOnly", obj.CanWriteProperty(nameof(obj.IDSelectedPropValueList)).Equals(false));
									__builder5.CloseComponent();
									break;

								default:
									break;
							}
						}));
						__builder4.CloseComponent();
					}));
					__builder3.CloseComponent();
				}
			}));
			__builder2.CloseComponent();
		};

		#endregion CreateDxGridLayoutItem(...)

		#endregion Control Personalizado
	}
}
