/*
 * Renders the editable grid of order line items, with an add, delete and work-source toolbar,
 * localized column captions, footer totals and error validation. Editing happens cell by cell.
 * Selection, edit and summary events go to FlowCollectionGrid_* handlers on the base class, and
 * display, row-editor and filter-menu hooks use the shared DxGridSupport helpers. The grid
 * reference is captured after each render. On the next render, the row selected in the grid
 * decides whether an external-supplier status and a store-in command are added to the toolbar.
 * Column captions come from the collection's GetFriendlyName for the matching property name.
 */
namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components
{
	[Microsoft.AspNetCore.Authorization.Authorize]
	public class OrderOutFlow : OrderOutFlowBase
	{
		protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
		{
			var vm = ViewModel;
			var flowCollection = ViewModel.Model.FlowCollection;
			// This maps a property name to its display caption, so headers follow the collection's
			// naming rather than fixed text.
			System.Func<string, string> fn = flowCollection.GetFriendlyName;
			// On the first render FlowCollectionGrid has not been captured yet, so no row counts
			// as selected and the supplier block stays hidden. A selected item that is not an
			// OrderOutFlow also gives null.
			VECTONX.Library.Sale.OrderOutFlow currentOrderOutFlow = FlowCollectionGrid?.SelectedDataItem as VECTONX.Library.Sale.OrderOutFlow;
			// The flag is true only when a row is selected and the view model reports that row's
			// store as an external supplier.
			bool isSupplierExternal = currentOrderOutFlow is not null && vm.IsSupplierExternal(currentOrderOutFlow.IDStore);
			__builder.OpenComponent<DevExpress.Blazor.DxGrid>(0);
			__builder.AddComponentParameter(1, "Data", flowCollection);
			__builder.AddComponentParameter(2, "AllowSelectRowByClick", true);
			__builder.AddComponentParameter(3, "CssClass", "h-100");
			// With EditCell mode, edits are made in place in single cells, so the edit form's
			// buttons are switched off.
			__builder.AddComponentParameter(4, "EditFormButtonsVisible", false);
			__builder.AddComponentParameter(5, "EditMode", DevExpress.Blazor.GridEditMode.EditCell);
			__builder.AddComponentParameter(6, "FilterMenuButtonDisplayMode", DevExpress.Blazor.GridFilterMenuButtonDisplayMode.Never);
			// Rows are identified by ID, which keeps the selection on the same record when the
			// data is refreshed.
			__builder.AddComponentParameter(7, "KeyFieldName", "ID");
			__builder.AddComponentParameter(8, "SearchBoxNullText", "");
			// The grid's selection starts from the view model's current line. User changes come
			// back through SelectedDataItemChanged.
			__builder.AddComponentParameter(9, "SelectedDataItem", vm.CurrentOrderOutFlow);
			__builder.AddComponentParameter(10, "SelectionMode", DevExpress.Blazor.GridSelectionMode.Single);
			__builder.AddComponentParameter(11, "ShowSearchBox", true);
			__builder.AddComponentParameter(12, "TextWrapEnabled", false);
			// With virtual scrolling, only the visible rows are rendered, which keeps long line
			// lists responsive.
			__builder.AddComponentParameter(13, "VirtualScrollingEnabled", true);
			__builder.AddComponentParameter(14, "CustomizeCellDisplayText", new System.Action<DevExpress.Blazor.GridCustomizeCellDisplayTextEventArgs>(AvalancheX.WasmClient.Components.DxGridSupport.CustomizeCellDisplayText));
			__builder.AddComponentParameter(15, "CustomizeDataRowEditor", new System.Action<DevExpress.Blazor.GridCustomizeDataRowEditorEventArgs>(AvalancheX.WasmClient.Components.DxGridSupport.CustomizeDataRowEditor));
			// Handlers passed as EventCallback with this component as receiver make Blazor
			// re-render the component after they run. The plain Action hooks around them do not.
			__builder.AddComponentParameter(16, "CustomizeEditModel", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<DevExpress.Blazor.GridCustomizeEditModelEventArgs>(this, new System.Action<DevExpress.Blazor.GridCustomizeEditModelEventArgs>(this.FlowCollectionGrid_CustomizeEditModel)));
			__builder.AddComponentParameter(17, "CustomizeElement", new System.Action<DevExpress.Blazor.GridCustomizeElementEventArgs>(this.FlowCollectionGrid_CustomizeElement));
			__builder.AddComponentParameter(18, "CustomizeFilterMenu", new System.Action<DevExpress.Blazor.GridCustomizeFilterMenuEventArgs>(AvalancheX.WasmClient.Components.DxGridSupport.CustomizeFilterMenu));
			__builder.AddComponentParameter(19, "CustomizeSummaryDisplayText", new System.Action<DevExpress.Blazor.GridCustomizeSummaryDisplayTextEventArgs>(this.FlowCollectionGrid_CustomizeSummaryDisplayText));
			__builder.AddComponentParameter(20, "CustomSummary", new System.Action<DevExpress.Blazor.GridCustomSummaryEventArgs>(this.FlowCollectionGrid_CustomSummary));
			__builder.AddComponentParameter(21, "EditCanceling", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<DevExpress.Blazor.GridEditCancelingEventArgs>(this, new System.Action<DevExpress.Blazor.GridEditCancelingEventArgs>(this.FlowCollectionGrid_EditCanceling)));
			__builder.AddComponentParameter(22, "EditModelSaving", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<DevExpress.Blazor.GridEditModelSavingEventArgs>(this, new System.Func<DevExpress.Blazor.GridEditModelSavingEventArgs, System.Threading.Tasks.Task>(this.FlowCollectionGrid_EditModelSaving)));
			__builder.AddComponentParameter(23, "EditStart", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<DevExpress.Blazor.GridEditStartEventArgs>(this, new System.Action<DevExpress.Blazor.GridEditStartEventArgs>(this.FlowCollectionGrid_EditStart)));
			__builder.AddComponentParameter(24, "SelectedDataItemChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<object>(this, new System.Action<object>(this.FlowCollectionGrid_SelectedDataItemChanged)));
			// This fills the WorkSourceDescription column, which has no backing property and is
			// declared as unbound below.
			__builder.AddComponentParameter(25, "UnboundColumnData", new System.Action<DevExpress.Blazor.GridUnboundColumnDataEventArgs>(this.FlowCollectionGrid_UnboundColumnData));
			__builder.AddAttribute(26, "ToolbarTemplate", (Microsoft.AspNetCore.Components.RenderFragment<DevExpress.Blazor.GridToolbarTemplateContext>)((context) => (__builder2) => {
				__builder2.OpenComponent<DevExpress.Blazor.DxToolbar>(27);
				__builder2.AddComponentParameter(28, "ItemRenderStyleMode", DevExpress.Blazor.ToolbarRenderStyleMode.Plain);
				__builder2.AddComponentParameter(29, "SizeMode", DevExpress.Blazor.SizeMode.Medium);
				__builder2.AddAttribute(30, "Items", (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 => {
					// The three add commands take no parameter and are shown as icons only.
					__builder3.AddContent(31, AvalancheX.WasmClient.Components.ToolbarCommandItem.Render(this, vm.AddFlowItemServiceCommand, default, default, default, "fa-solid fa-plus fa-fw", default, default, AvalancheX.WasmClient.Components.CommandNameDisplayMode.IconOnly, default, default));
					__builder3.AddMarkupContent(32, "\r\n\t\t\t\t");
					__builder3.AddContent(33, AvalancheX.WasmClient.Components.ToolbarCommandItem.Render(this, vm.AddGeneralServiceOrderOutFlowCommand, default, default, default, "fa-solid fa-clock fa-fw", default, default, AvalancheX.WasmClient.Components.CommandNameDisplayMode.IconOnly, default, default));
					__builder3.AddMarkupContent(34, "\r\n\t\t\t\t");
					__builder3.AddContent(35, AvalancheX.WasmClient.Components.ToolbarCommandItem.Render(this, vm.AddGeneralArticleOrderOutFlowCommand, default, default, default, "fa-solid fa-cube fa-fw", default, default, AvalancheX.WasmClient.Components.CommandNameDisplayMode.IconOnly, default, default));
					__builder3.AddMarkupContent(36, "\r\n\t\t\t\t");
					// Delete and set-work-source receive the row currently selected in the grid as
					// their command parameter.
					__builder3.AddContent(37, AvalancheX.WasmClient.Components.ToolbarCommandItem.Render(this, vm.DeleteFlowCommand, context.Grid.SelectedDataItem, default, default, "fa-solid fa-minus fa-fw", default, default, AvalancheX.WasmClient.Components.CommandNameDisplayMode.IconOnly, default, default));
					__builder3.AddMarkupContent(38, "\r\n\t\t\t\t");
					__builder3.AddContent(39, AvalancheX.WasmClient.Components.ToolbarCommandItem.Render(this, vm.SetOrderOutFlowWorkSourceCommand, context.Grid.SelectedDataItem, default, default, "fa-solid fa-user-group fa-fw", default, default, AvalancheX.WasmClient.Components.CommandNameDisplayMode.IconOnly, default, default));
					__builder3.AddMarkupContent(40, "\r\n\t\t\t\t");
					__builder3.AddContent(41, AvalancheX.WasmClient.Components.ToolbarCommandItem.Render(this, vm.OpenOrderOutFlowItemDescrAltCommand, default, true, default, default, default, default, AvalancheX.WasmClient.Components.CommandNameDisplayMode.TextOnly, default, default));
					// This block is built only for a selected row whose store is an external
					// supplier. It sits right-aligned and starts a new toolbar group.
					if (isSupplierExternal)
					{
						__builder3.OpenComponent<DevExpress.Blazor.DxToolbarItem>(42);
						__builder3.AddComponentParameter(43, "Alignment", DevExpress.Blazor.ToolbarItemAlignment.Right);
						__builder3.AddComponentParameter(44, "BeginGroup", true);
						__builder3.AddAttribute(45, "Template", (Microsoft.AspNetCore.Components.RenderFragment<DevExpress.Blazor.IToolbarItemInfo>)((SupplierExternalContext) => (__builder4) => {
							__builder4.OpenElement(46, "div");
							__builder4.AddAttribute(47, "class", "d-flex flex-row align-items-center h-100 mx-2");
							// The block shows "<store type>: <B2C state>" for the selected row.
							// The fallbacks int.MinValue and the empty string apply when no row is
							// current.
							__builder4.AddContent(48, vm.GetStoreTypeName(currentOrderOutFlow?.IDStore ?? int.MinValue));
							__builder4.AddMarkupContent(49, "<text>:&nbsp;</text>\r\n\t\t\t\t\t\t\t\t");
							__builder4.AddContent(50, vm.GetB2COrderStateName(currentOrderOutFlow?.B2CFlowStateCode ?? string.Empty));
							__builder4.CloseElement();
						}));
						__builder3.CloseComponent();
						// The store-in command for external suppliers also receives the grid's
						// selected row.
						__builder3.AddContent(51, AvalancheX.WasmClient.Components.ToolbarCommandItem.Render(this, vm.CreateSupplierExternalStoreInCommand, context.Grid?.SelectedDataItem, default, default, "fa-solid fa-house-circle-check fa-fw", default, default, AvalancheX.WasmClient.Components.CommandNameDisplayMode.TextOnly, default, default));
					}
				}));
				__builder2.CloseComponent();
			}));
			__builder.AddAttribute(52, "Columns", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 => {
				__builder2.OpenComponent<DevExpress.Blazor.DxGridDataColumn>(53);
				__builder2.AddComponentParameter(54, "Caption", " ");
				__builder2.AddComponentParameter(55, "FieldName", "IDStore");
				__builder2.AddComponentParameter(56, "FilterMenuButtonDisplayMode", DevExpress.Blazor.GridFilterMenuButtonDisplayMode.Always);
				__builder2.AddComponentParameter(57, "DataRowEditorVisible", false);
				__builder2.AddComponentParameter(58, "ReadOnly", true);
				__builder2.AddComponentParameter(59, "TextAlignment", DevExpress.Blazor.GridTextAlignment.Center);
				__builder2.AddComponentParameter(60, "Width", "20px");
				__builder2.AddAttribute(61, "CellDisplayTemplate", (Microsoft.AspNetCore.Components.RenderFragment<DevExpress.Blazor.GridDataColumnCellDisplayTemplateContext>)((context) => (__builder3) => {
					__builder3.OpenElement(62, "span");
					// The first, narrow column shows an icon only for rows whose store is an
					// external supplier. Other rows get an empty span. The cast requires IDStore
					// to be an int.
					__builder3.AddAttribute(63, "class", vm.IsSupplierExternal((int)context.Value) ? "fa-solid fa-house-circle-exclamation" : string.Empty);
					__builder3.CloseElement();
				}));
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(64, "\r\n\t\t");
				__builder2.OpenComponent<DevExpress.Blazor.DxGridDataColumn>(65);
				// The header uses ItemName's friendly caption while the cells show
				// ItemDescription. Name is set so that the column can be referred to by that
				// field.
				__builder2.AddComponentParameter(66, "Caption", fn(nameof(VECTONX.Library.Sale.OrderOutFlow.ItemName)));
				__builder2.AddComponentParameter(67, "FieldName", nameof(VECTONX.Library.Sale.OrderOutFlow.ItemDescription));
				__builder2.AddComponentParameter(68, "Name", nameof(VECTONX.Library.Sale.OrderOutFlow.ItemDescription));
				__builder2.AddComponentParameter(69, "DataRowEditorVisible", false);
				__builder2.AddComponentParameter(70, "ReadOnly", true);
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(71, "\r\n\t\t");
				__builder2.OpenComponent<DevExpress.Blazor.DxGridDataColumn>(72);
				__builder2.AddComponentParameter(73, "Caption", fn(nameof(VECTONX.Library.Sale.OrderOutFlow.ItemCode)));
				__builder2.AddComponentParameter(74, "FieldName", nameof(VECTONX.Library.Sale.OrderOutFlow.ItemCodeDescr));
				__builder2.AddComponentParameter(75, "Name", nameof(VECTONX.Library.Sale.OrderOutFlow.ItemCodeDescr));
				__builder2.AddComponentParameter(76, "DataRowEditorVisible", false);
				__builder2.AddComponentParameter(77, "ReadOnly", true);
				__builder2.AddComponentParameter(78, "Width", "100px");
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(79, "\r\n\t\t");
				__builder2.OpenComponent<DevExpress.Blazor.DxGridDataColumn>(80);
				__builder2.AddComponentParameter(81, "Caption", fn(nameof(VECTONX.Library.Sale.OrderOutFlow.Amount)));
				// Amount is one of the few editable columns, and its spin editor does not allow
				// values below 0.
				__builder2.AddComponentParameter(82, "FieldName", nameof(VECTONX.Library.Sale.OrderOutFlow.Amount));
				__builder2.AddComponentParameter(83, "Width", "60px");
				__builder2.AddComponentParameter(84, "DisplayFormat", "N2");
				__builder2.AddAttribute(85, "EditSettings", (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 => {
					__builder3.OpenComponent<DevExpress.Blazor.DxSpinEditSettings>(86);
					__builder3.AddComponentParameter(87, "MinValue", decimal.Zero);
					__builder3.CloseComponent();
				}));
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(88, "\r\n\t\t");
				__builder2.OpenComponent<DevExpress.Blazor.DxGridDataColumn>(89);
				__builder2.AddComponentParameter(90, "Caption", fn(nameof(VECTONX.Library.Sale.OrderOutFlow.AmountBackorder)));
				__builder2.AddComponentParameter(91, "FieldName", nameof(VECTONX.Library.Sale.OrderOutFlow.AmountBackorder));
				__builder2.AddComponentParameter(92, "DataRowEditorVisible", false);
				__builder2.AddComponentParameter(93, "ReadOnly", true);
				__builder2.AddComponentParameter(94, "Width", "60px");
				__builder2.AddComponentParameter(95, "DisplayFormat", "N2");
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(96, "\r\n\t\t");
				__builder2.OpenComponent<DevExpress.Blazor.DxGridDataColumn>(97);
				__builder2.AddComponentParameter(98, "Caption", fn(nameof(VECTONX.Library.Sale.OrderOutFlow.UnitName)));
				__builder2.AddComponentParameter(99, "FieldName", nameof(VECTONX.Library.Sale.OrderOutFlow.UnitName));
				__builder2.AddComponentParameter(100, "DataRowEditorVisible", false);
				__builder2.AddComponentParameter(101, "ReadOnly", true);
				__builder2.AddComponentParameter(102, "Width", "60px");
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(103, "\r\n\t\t");
				__builder2.OpenComponent<DevExpress.Blazor.DxGridDataColumn>(104);
				__builder2.AddComponentParameter(105, "Caption", fn(nameof(VECTONX.Library.Sale.OrderOutFlow.StorePrice)));
				__builder2.AddComponentParameter(106, "FieldName", nameof(VECTONX.Library.Sale.OrderOutFlow.StorePrice));
				__builder2.AddComponentParameter(107, "DataRowEditorVisible", false);
				__builder2.AddComponentParameter(108, "ReadOnly", true);
				__builder2.AddComponentParameter(109, "Width", "90px");
				__builder2.AddComponentParameter(110, "DisplayFormat", "N2");
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(111, "\r\n\t\t");
				__builder2.OpenComponent<DevExpress.Blazor.DxGridDataColumn>(112);
				__builder2.AddComponentParameter(113, "Caption", fn(nameof(VECTONX.Library.Sale.OrderOutFlow.PriceUnitExclVAT)));
				// The caption comes from PriceUnitExclVAT, but the column edits
				// PriceUnitExclVATExternal.
				__builder2.AddComponentParameter(114, "FieldName", nameof(VECTONX.Library.Sale.OrderOutFlow.PriceUnitExclVATExternal));
				__builder2.AddComponentParameter(115, "Width", "90px");
				__builder2.AddComponentParameter(116, "DisplayFormat", "N2");
				__builder2.AddAttribute(117, "EditSettings", (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 => {
					__builder3.OpenComponent<DevExpress.Blazor.DxSpinEditSettings>(118);
					__builder3.AddComponentParameter(119, "MinValue", decimal.Zero);
					__builder3.CloseComponent();
				}));
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(120, "\r\n\t\t");
				__builder2.OpenComponent<DevExpress.Blazor.DxGridDataColumn>(121);
				__builder2.AddComponentParameter(122, "Caption", fn(nameof(VECTONX.Library.Sale.OrderOutFlow.PriceUnitInclVAT)));
				// The VAT-inclusive unit price follows the same pattern and edits the External
				// property under the ordinary caption.
				__builder2.AddComponentParameter(123, "FieldName", nameof(VECTONX.Library.Sale.OrderOutFlow.PriceUnitInclVATExternal));
				__builder2.AddComponentParameter(124, "Width", "90px");
				__builder2.AddComponentParameter(125, "DisplayFormat", "N2");
				__builder2.AddAttribute(126, "EditSettings", (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 => {
					__builder3.OpenComponent<DevExpress.Blazor.DxSpinEditSettings>(127);
					__builder3.AddComponentParameter(128, "MinValue", decimal.Zero);
					__builder3.CloseComponent();
				}));
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(129, "\r\n\t\t");
				__builder2.OpenComponent<DevExpress.Blazor.DxGridDataColumn>(130);
				__builder2.AddComponentParameter(131, "Caption", fn(nameof(VECTONX.Library.Sale.OrderOutFlow.PriceTotalExclVAT)));
				__builder2.AddComponentParameter(132, "FieldName", nameof(VECTONX.Library.Sale.OrderOutFlow.PriceTotalExclVAT));
				__builder2.AddComponentParameter(133, "DataRowEditorVisible", false);
				__builder2.AddComponentParameter(134, "ReadOnly", true);
				__builder2.AddComponentParameter(135, "Width", "90px");
				__builder2.AddComponentParameter(136, "DisplayFormat", "N2");
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(137, "\r\n\t\t");
				__builder2.OpenComponent<DevExpress.Blazor.DxGridDataColumn>(138);
				__builder2.AddComponentParameter(139, "Caption", fn(nameof(VECTONX.Library.Sale.OrderOutFlow.PriceTotalInclVAT)));
				__builder2.AddComponentParameter(140, "FieldName", nameof(VECTONX.Library.Sale.OrderOutFlow.PriceTotalInclVAT));
				__builder2.AddComponentParameter(141, "DataRowEditorVisible", false);
				__builder2.AddComponentParameter(142, "ReadOnly", true);
				__builder2.AddComponentParameter(143, "Width", "110px");
				__builder2.AddComponentParameter(144, "DisplayFormat", "N2");
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(145, "\r\n\t\t");
				__builder2.OpenComponent<DevExpress.Blazor.DxGridDataColumn>(146);
				__builder2.AddComponentParameter(147, "Caption", BRATEREX.Library.BELSADEX.Properties.Resources.OrderOutFlow_WorkSourceCount);
				// This column's text comes from the UnboundColumnData handler. It is a string
				// column with no data field behind it.
				__builder2.AddComponentParameter(148, "FieldName", "WorkSourceDescription");
				__builder2.AddComponentParameter(149, "DataRowEditorVisible", false);
				__builder2.AddComponentParameter(150, "ReadOnly", true);
				__builder2.AddComponentParameter(151, "Width", "90px");
				__builder2.AddComponentParameter(152, "UnboundType", DevExpress.Blazor.GridUnboundColumnType.String);
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(153, "\r\n\t\t");
				__builder2.OpenComponent<DevExpress.Blazor.DxGridDataColumn>(154);
				__builder2.AddComponentParameter(155, "Caption", fn(nameof(VECTONX.Library.Sale.OrderOutFlow.Reward)));
				__builder2.AddComponentParameter(156, "FieldName", nameof(VECTONX.Library.Sale.OrderOutFlow.Reward));
				__builder2.AddComponentParameter(157, "DataRowEditorVisible", false);
				__builder2.AddComponentParameter(158, "ReadOnly", true);
				__builder2.AddComponentParameter(159, "Width", "90px");
				__builder2.AddComponentParameter(160, "DisplayFormat", "N2");
				__builder2.CloseComponent();
			}));
			__builder.AddAttribute(161, "TotalSummary", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
				__builder2.OpenComponent<DevExpress.Blazor.DxGridSummaryItem>(162);
				// Custom totals are computed from the Summable* fields and placed under the
				// visible total-price columns. The values come from
				// FlowCollectionGrid_CustomSummary and the text from
				// FlowCollectionGrid_CustomizeSummaryDisplayText.
				__builder2.AddComponentParameter(163, "FieldName", "SummablePriceTotalExclVAT");
				__builder2.AddComponentParameter(164, "FooterColumnName", "PriceTotalExclVAT");
				__builder2.AddComponentParameter(165, "SummaryType", DevExpress.Blazor.GridSummaryItemType.Custom);
				__builder2.AddComponentParameter(166, "ValueDisplayFormat", "N2");
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(167, "\r\n\t\t");
				__builder2.OpenComponent<DevExpress.Blazor.DxGridSummaryItem>(168);
				__builder2.AddComponentParameter(169, "FieldName", "SummablePriceTotalInclVAT");
				__builder2.AddComponentParameter(170, "FooterColumnName", "PriceTotalInclVAT");
				__builder2.AddComponentParameter(171, "SummaryType", DevExpress.Blazor.GridSummaryItemType.Custom);
				__builder2.AddComponentParameter(172, "ValueDisplayFormat", "N2");
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(173, "\r\n\t\t");
				__builder2.OpenComponent<DevExpress.Blazor.DxGridSummaryItem>(174);
				// A custom summary keyed on ID sits in the work-source column's footer. Its value
				// and text also come from the custom summary handlers.
				__builder2.AddComponentParameter(175, "FieldName", "ID");
				__builder2.AddComponentParameter(176, "FooterColumnName", "WorkSourceDescription");
				__builder2.AddComponentParameter(177, "SummaryType", DevExpress.Blazor.GridSummaryItemType.Custom);
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(178, "\r\n\t\t");
				__builder2.OpenComponent<DevExpress.Blazor.DxGridSummaryItem>(179);
				__builder2.AddComponentParameter(180, "FieldName", "Reward");
				__builder2.AddComponentParameter(181, "FooterColumnName", "Reward");
				__builder2.AddComponentParameter(182, "SummaryType", DevExpress.Blazor.GridSummaryItemType.Sum);
				// Reward uses the grid's own Sum. The "{0}" display text shows the bare number in
				// N2 with no label.
				__builder2.AddComponentParameter(183, "DisplayText", "{0}");
				__builder2.AddComponentParameter(184, "ValueDisplayFormat", "N2");
				__builder2.CloseComponent();
			}));
			__builder.AddAttribute(185, "CustomValidators", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
				// This validator makes the errors that a line reports show up in its cell editors.
				__builder2.OpenComponent<AvalancheX.WasmClient.Components.Forms.NotifyDataErrorInfoValidator>(186);
				__builder2.CloseComponent();
			}));
			// The captured reference is what the next render reads to find the selected row for
			// the supplier block.
			__builder.AddComponentReferenceCapture(187, (__value) => {
				FlowCollectionGrid = (DevExpress.Blazor.DxGrid)__value;
			});
			__builder.CloseComponent();
		}
	}
}
