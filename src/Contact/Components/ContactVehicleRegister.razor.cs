/*
 * Renders a read-only view of a contact vehicle's register: a date label and its value on top, and
 * below them a searchable grid of name/value items. Rendering depends on ContactVehicle being a
 * ContactVehicle and on IsContactVehicleInitialized, both from ContactVehicleRegisterBase, and the
 * component outputs nothing until both hold. All data is read from
 * contactVehicle.ContactVehicleRegister.Data on each render, and nothing is edited or written
 * back.
 */
using DevExpress.Blazor;
using AvalancheX.WasmClient.Components;
using BRATEREX.WebClient.Views.BELSADEX.Properties;
using LibraryResources = BRATEREX.Library.Properties.Resources;
using VECTONX.Library.Contact;
using Microsoft.AspNetCore.Authorization;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Components;

[Authorize]
public class ContactVehicleRegister : ContactVehicleRegisterBase 
{
	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	{
		// The type pattern rejects null and also yields the typed local that every nested fragment
		// uses, while the later reads of ContactVehicleRegister.Data assume both of those are
		// non-null.
		if(ContactVehicle is VECTONX.Library.Contact.ContactVehicle contactVehicle && IsContactVehicleInitialized)
		{
			// The layout has three columns (auto, 150px, remaining width) and two rows (auto,
			// remaining height). The items below address cells by zero-based Column and Row
			// indices, so changing these lists shifts every item.
			__builder.OpenComponent<DxGridLayout>(0);
			__builder.AddComponentParameter(1, "ColumnSpacing", "1rem");
			__builder.AddComponentParameter(2, "RowSpacing", "1rem");
			__builder.AddAttribute(3, "Columns", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
			{
				__builder2.OpenComponent<DxGridLayoutColumn>(4);
				__builder2.AddComponentParameter(5, "Width", "auto");
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(6, "\r\n\t\t\t");
				__builder2.OpenComponent<DxGridLayoutColumn>(7);
				__builder2.AddComponentParameter(8, "Width", "150px");
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(9, "\r\n\t\t\t");
				__builder2.OpenComponent<DxGridLayoutColumn>(10);
				__builder2.AddComponentParameter(11, "Width", "*");
				__builder2.CloseComponent();
			}
			));
			__builder.AddAttribute(12, "Rows", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
			{
				__builder2.OpenComponent<DxGridLayoutRow>(13);
				__builder2.AddComponentParameter(14, "Height", "auto");
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(15, "\r\n\t\t\t");
				__builder2.OpenComponent<DxGridLayoutRow>(16);
				__builder2.AddComponentParameter(17, "Height", "*");
				__builder2.CloseComponent();
			}
			));
			__builder.AddAttribute(18, "Items", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
			{
				__builder2.OpenComponent<DxGridLayoutItem>(19);
				__builder2.AddComponentParameter(20, "Column", 0);
				__builder2.AddComponentParameter(21, "Row", 0);
				__builder2.AddAttribute(22, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
				{
					__builder3.OpenElement(23, "label");
					__builder3.AddAttribute(24, "class", "align-middle");
					__builder3.AddContent(25, Resources.ContactVehicleRegister_Date);
					__builder3.CloseElement();
				}
				));
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(26, "\r\n\t\t\t");
				__builder2.OpenComponent<DxGridLayoutItem>(27);
				__builder2.AddComponentParameter(28, "Column", 1);
				__builder2.AddComponentParameter(29, "Row", 0);
				__builder2.AddAttribute(30, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
				{
					__builder3.OpenComponent<DxDateEdit<System.DateTime>>(31);
					// The date is bound one-way with no DateChanged callback and with ReadOnly
					// set, so it is display-only. A register date equal to DateTime.MinValue
					// matches NullValue and shows as empty, and "g" formats the value as the
					// culture's short date plus short time.
					__builder3.AddComponentParameter(32, "Date", contactVehicle.ContactVehicleRegister.Data.Date);
					__builder3.AddComponentParameter(33, "DisplayFormat", "g");
					__builder3.AddComponentParameter(34, "NullValue", System.DateTime.MinValue);
					__builder3.AddComponentParameter(35, "ReadOnly", true);
					__builder3.CloseComponent();
				}
				));
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(36, "\r\n\t\t\t");
				__builder2.OpenComponent<DxGridLayoutItem>(37);
				__builder2.AddComponentParameter(38, "Column", 0);
				// ColumnSpan 3 stretches the items grid across all three columns of the
				// star-height row, and h-100 lets it fill that row so virtual scrolling works
				// within a bounded height.
				__builder2.AddComponentParameter(39, "ColumnSpan", 3);
				__builder2.AddComponentParameter(40, "Row", 1);
				__builder2.AddAttribute(41, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
				{
					__builder3.OpenComponent<DxGrid>(42);
					__builder3.AddComponentParameter(43, "Data", contactVehicle.ContactVehicleRegister.Data.Items);
					__builder3.AddComponentParameter(44, "CssClass", "h-100");
					// An empty string leaves the search box without placeholder text.
					__builder3.AddComponentParameter(45, "SearchBoxNullText", "");
					__builder3.AddComponentParameter(46, "ShowSearchBox", true);
					__builder3.AddComponentParameter(47, "TextWrapEnabled", false);
					__builder3.AddComponentParameter(48, "VirtualScrollingEnabled", true);
					// Cell text and filter menus go through the shared DxGridSupport handlers, so
					// their formatting matches other grids that use them.
					__builder3.AddComponentParameter(49, "CustomizeCellDisplayText", (System.Action<GridCustomizeCellDisplayTextEventArgs>)DxGridSupport.CustomizeCellDisplayText);
					__builder3.AddComponentParameter(50, "CustomizeFilterMenu", (System.Action<GridCustomizeFilterMenuEventArgs>)DxGridSupport.CustomizeFilterMenu);
					__builder3.AddAttribute(51, "Columns", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
					{
						__builder4.OpenComponent<DxGridDataColumn>(52);
						__builder4.AddComponentParameter(53, "Caption", LibraryResources.ContactVehicleRegisterItem_Name);
						// FieldName strings are matched against the item type's property names, so
						// renaming Name or Value on that type means updating these literals.
						__builder4.AddComponentParameter(54, "FieldName", "Name");
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(55, "\r\n\t\t\t\t\t\t\t");
						__builder4.OpenComponent<DxGridDataColumn>(56);
						__builder4.AddComponentParameter(57, "Caption", LibraryResources.ContactVehicleRegisterItem_Value);
						__builder4.AddComponentParameter(58, "FieldName", "Value");
						__builder4.CloseComponent();
					}
					));
					__builder3.CloseComponent();
				}
				));
				__builder2.CloseComponent();
			}
			));
			__builder.CloseComponent();
		}
	}
}
