/*
 * Shows PartnerVehicleFlowItemInfoCollection in a DevExpress grid when it is set, and nothing
 * otherwise. Rows are grouped by document id, highest id first, with every group expanded. Each
 * group header links to the outgoing-order page for its document. Column captions come from the
 * collection's GetFriendlyName. Cell text and filter menus are customised by DxGridSupport, and
 * group text by the base class's handler.
 */
using System;
using AvalancheX.WasmClient.Components;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using VECTONX.Library.BELSADEX.Contact;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Components
{
	[Authorize]
	public class PartnerVehicleFlowItemInfo : PartnerVehicleFlowItemInfoBase
	{
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// The property is read once into a local, so the null check and every use below see
			// the same instance.
			var collection = PartnerVehicleFlowItemInfoCollection;
			if (collection is not null)
			{
				// The delegate turns each field name into its column caption.
				var fn = new Func<string, string>(collection.GetFriendlyName);

				builder.OpenComponent<DxGrid>(0);
				builder.AddComponentParameter(1, "Data", collection);
				// Groups start expanded, so each document's items are visible without clicking.
				builder.AddComponentParameter(2, "AutoExpandAllGroupRows", true);
				builder.AddComponentParameter(3, "CssClass", "h-100");
				builder.AddComponentParameter(4, "FilterMenuButtonDisplayMode", GridFilterMenuButtonDisplayMode.Always);
				// An empty null text leaves the search box without a placeholder.
				builder.AddComponentParameter(5, "SearchBoxNullText", "");
				builder.AddComponentParameter(6, "SelectionMode", GridSelectionMode.Multiple);
				builder.AddComponentParameter(7, "ShowSearchBox", true);
				builder.AddComponentParameter(8, "TextWrapEnabled", false);
				// Virtual scrolling renders only the rows in view, so long collections do not
				// create a row for every item at once.
				builder.AddComponentParameter(9, "VirtualScrollingEnabled", true);
				builder.AddComponentParameter(10, "CustomizeCellDisplayText", new Action<GridCustomizeCellDisplayTextEventArgs>(DxGridSupport.CustomizeCellDisplayText));
				builder.AddComponentParameter(11, "CustomizeFilterMenu", new Action<GridCustomizeFilterMenuEventArgs>(DxGridSupport.CustomizeFilterMenu));
				// This handler builds the group text that the template below trims and shows after
				// the link.
				builder.AddComponentParameter(12, "CustomizeGroupValueDisplayText", new Action<GridCustomizeGroupValueDisplayTextEventArgs>(PartnerVehicleFlowItemInfoGrid_CustomizeGroupValueDisplayText));
				builder.AddAttribute(13, "Columns", (RenderFragment)(columnsBuilder =>
				{
					columnsBuilder.OpenComponent<DxGridDataColumn>(14);
					columnsBuilder.AddComponentParameter(15, "Caption", fn("DocNumber"));
					columnsBuilder.AddComponentParameter(16, "FieldName", "IDDoc");
					// GroupIndex 0 makes the document id the only grouping column, and the
					// descending sort orders groups from the highest id to the lowest.
					columnsBuilder.AddComponentParameter(17, "GroupIndex", 0);
					columnsBuilder.AddComponentParameter(18, "SortOrder", GridColumnSortOrder.Descending);
					columnsBuilder.AddAttribute(19, "GroupRowTemplate", (RenderFragment<GridDataColumnGroupRowTemplateContext>)(context => groupBuilder =>
					{
						// The type is fully qualified because this component class shares the name
						// PartnerVehicleFlowItemInfo, and the cast throws if the grid returns an
						// item of another type.
						var flowItem = (VECTONX.Library.BELSADEX.Contact.PartnerVehicleFlowItemInfo)context.Grid.GetDataItem(context.VisibleIndex);

						groupBuilder.OpenElement(20, "a");
						// The link target uses the document id, while the visible link text is the
						// document number.
						groupBuilder.AddAttribute(21, "href", "/sale/orderout/" + flowItem.IDDoc.ToString());
						groupBuilder.AddContent(22, flowItem.DocNumber);
						// Example of the trim below: with group text "A-17 (3)" and DocNumber
						// "A-17", Min(4, 8) = 4 leaves " (3)". A null DocNumber counts as length
						// 0, so the whole text follows the link. A number longer than the text is
						// clamped to the text length and leaves an empty string.
						groupBuilder.CloseElement();
						// The rest of the group text from the handler follows the link, which shows the number.
						groupBuilder.AddContent(23, context.GroupValueDisplayText?.Substring(Math.Min(flowItem.DocNumber?.Length ?? 0, context.GroupValueDisplayText.Length)));
					}));
					columnsBuilder.CloseComponent();

					columnsBuilder.OpenComponent<DxGridDataColumn>(24);
					columnsBuilder.AddComponentParameter(25, "Caption", fn("ItemName"));
					columnsBuilder.AddComponentParameter(26, "FieldName", "ItemName");
					// This column has no Width, unlike the others.
					columnsBuilder.CloseComponent();

					columnsBuilder.OpenComponent<DxGridDataColumn>(28);
					columnsBuilder.AddComponentParameter(29, "Caption", fn("ItemCode"));
					columnsBuilder.AddComponentParameter(30, "FieldName", "ItemCode");
					// Short columns get fixed pixel widths.
					columnsBuilder.AddComponentParameter(31, "Width", "100px");
					columnsBuilder.CloseComponent();

					columnsBuilder.OpenComponent<DxGridDataColumn>(33);
					columnsBuilder.AddComponentParameter(34, "Caption", fn("Amount"));
					columnsBuilder.AddComponentParameter(35, "FieldName", "Amount");
					// N2 shows the amount with two decimal places.
					columnsBuilder.AddComponentParameter(36, "DisplayFormat", "N2");
					columnsBuilder.AddComponentParameter(37, "Width", "50px");
					columnsBuilder.CloseComponent();

					columnsBuilder.OpenComponent<DxGridDataColumn>(39);
					columnsBuilder.AddComponentParameter(40, "Caption", fn("UnitCode"));
					columnsBuilder.AddComponentParameter(41, "FieldName", "UnitCode");
					columnsBuilder.AddComponentParameter(42, "Width", "40px");
					columnsBuilder.CloseComponent();

					columnsBuilder.OpenComponent<DxGridDataColumn>(44);
					columnsBuilder.AddComponentParameter(45, "Caption", fn("PriceTotalExclVAT"));
					columnsBuilder.AddComponentParameter(46, "FieldName", "PriceTotalExclVAT");
					columnsBuilder.AddComponentParameter(47, "DisplayFormat", "N2");
					columnsBuilder.AddComponentParameter(48, "Width", "80px");
					columnsBuilder.CloseComponent();

					columnsBuilder.OpenComponent<DxGridDataColumn>(50);
					columnsBuilder.AddComponentParameter(51, "Caption", fn("DocDate"));
					columnsBuilder.AddComponentParameter(52, "FieldName", "DocDate");
					// The "d" format shows the short date pattern of the current culture.
					columnsBuilder.AddComponentParameter(53, "DisplayFormat", "d");
					columnsBuilder.AddComponentParameter(54, "Width", "75px");
					columnsBuilder.CloseComponent();
				}));
				builder.CloseComponent();
			}
		}
	}
}
