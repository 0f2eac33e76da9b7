/*
 * Builds the Blazor render fragments that edit one external store outflow tyre entry: a DevExpress
 * form layout of tyre and disc fields, and popup content listing width and profile pairs.
 * EditFormTemplate builds each field as a local RenderFragment and passes it to AddFormLayoutItem,
 * which wraps it in a DxFormLayoutItem inside its own region. Edits are written straight into obj
 * or into view-model properties by ValueChanged callbacks. Quick-list dimension buttons call
 * OpenItemPneuDimensionPropMatrix. PopupContentTemplate reads the selector's current matrix, and
 * its profile buttons call SetPneuDimension.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

using AvalancheX;
using AvalancheX.Tools;

using DevExpress.Blazor;
using DevExpress.Blazor.Reporting;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

using BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components;

using VECTONX.Library.Core;
using VECTONX.Library.Sale;

using VECTONX.ViewModels;
using VECTONX.ViewModels.BELSADEX.Models;
using VECTONX.ViewModels.BELSADEX.Sale;
using VECTONX.Library.BELSADEX.Item;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components;

public partial class OrderOutFlowStoreExternalEdit
{
	/// <summary>
	/// The returned fragment takes an EditContext but never reads it; obj, vm and GetLabel are
	/// captured instead. Each nested lambda gets its own builder, so sequence numbers restart at 0
	/// in every fragment.
	/// </summary>
	protected RenderFragment<EditContext> EditFormTemplate(VECTONX.Library.Sale.OrderOutFlowStoreExternal obj, OrderOutViewModel vm, Func<string, string> GetLabel) =>
		EditFormContext => __builder2 =>
		{
			// Added without parameters, ahead of the layout, in the same fragment as the form
			// fields.
			__builder2.OpenComponent<AvalancheX.WasmClient.Components.Forms.NotifyDataErrorInfoValidator>(0);
			__builder2.CloseComponent();
			__builder2.OpenComponent<DxFormLayout>(1);
			// The layout's Data is the entry being edited, while several field values below come
			// from vm instead.
			__builder2.AddComponentParameter(2, "Data", obj);
			__builder2.AddComponentParameter(3, "ChildContent", (RenderFragment)(__builder3 =>
			{
				// A horizontally scrollable strip: season toggle buttons first, then one button
				// per quick-list dimension.
				RenderFragment dimensionQuickList = __builder4 =>
				{
					__builder4.OpenElement(0, "div");
					__builder4.AddAttribute(1, "class", "overflow-x-auto overflow-y-hidden");
					__builder4.OpenElement(2, "div");
					__builder4.AddAttribute(3, "id", "ItemPneuDimensionQuickList");
					__builder4.AddAttribute(4, "class", "d-flex");
					// Only seasons with code LL or Z get a button; other entries in ItemSeasonDial
					// are not shown here.
					foreach (var item in vm.ItemSeasonDial.Where(i => i.Code == "LL" || i.Code == "Z"))
					{
						var iconCssClass = "fa-solid fs-5 fa-fw " + item.Code switch
						{
							"LL" => "fa-sun",
							"Z" => "fa-snowflake",
							_ => string.Empty
						};
						__builder4.OpenComponent<DxButton>(5);
						__builder4.AddComponentParameter(6, "CssClass", "me-1");
						__builder4.AddComponentParameter(7, "IconCssClass", iconCssClass);
						// The season whose ID matches obj.IDSeason is drawn Secondary and the
						// others Tertiary. A click sets IDSeason, so the highlight moves on the
						// next render. Clicking the selected season keeps it selected; there is no
						// way to clear it here.
						__builder4.AddComponentParameter(8, "RenderStyle", obj.IDSeason == item.ID ? ButtonRenderStyle.Secondary : ButtonRenderStyle.Tertiary);
						__builder4.AddComponentParameter(9, "RenderStyleMode", ButtonRenderStyleMode.Contained);
						// The foreach variable is fresh on each iteration, so each button's lambda
						// sets its own item.ID.
						__builder4.AddComponentParameter(10, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, e => obj.IDSeason = item.ID));
						__builder4.CloseComponent();
					}
					foreach (var item in vm.ItemPneuDimensionSelector.ItemPneuDimensionQuickList)
					{
						__builder4.OpenComponent<DxButton>(11);
						__builder4.AddComponentParameter(12, "Text", item);
						__builder4.AddComponentParameter(13, "CssClass", "ms-1");
						__builder4.AddComponentParameter(14, "RenderStyle", ButtonRenderStyle.Tertiary);
						__builder4.AddComponentParameter(15, "RenderStyleMode", ButtonRenderStyleMode.Contained);
						// The dimension string shown on the button is the value passed on click.
						__builder4.AddComponentParameter(16, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, e => OpenItemPneuDimensionPropMatrix(item)));
						__builder4.CloseComponent();
					}
					__builder4.CloseElement();
					__builder4.CloseElement();
				};
				// Row arithmetic for a 12-column grid: this item spans 4, and LI 2, SI 2, tread
				// depth 2 and disc type 2 make 12, filling the first row.
				AddFormLayoutItem(__builder3, 0, null, false, 4, dimensionQuickList);

				RenderFragment itemPneuLI = __builder4 =>
				{
					__builder4.OpenComponent<DxComboBox<OrderOutViewModel.ItemPneuPropItem, string>>(0);
					// The list shows each entry's Value but stores its Name string in
					// vm.OrderOutFlowStoreExternalWeightIndex, not on obj.
					__builder4.AddComponentParameter(1, "Data", vm.ItemPneuWeightIndexList);
					__builder4.AddComponentParameter(2, "TextFieldName", "Value");
					__builder4.AddComponentParameter(3, "ValueFieldName", "Name");
					__builder4.AddComponentParameter(4, "Value", vm.OrderOutFlowStoreExternalWeightIndex);
					__builder4.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, OrderOutFlowStoreExternalWeightIndex => vm.OrderOutFlowStoreExternalWeightIndex = OrderOutFlowStoreExternalWeightIndex));
					// ValueExpression gives the combo box the field identity it uses with the edit
					// context; it must point at the same member that ValueChanged writes.
					__builder4.AddComponentParameter(6, "ValueExpression", (Expression<Func<string>>)(() => vm.OrderOutFlowStoreExternalWeightIndex));
					__builder4.CloseComponent();
				};
				// This caption is the literal "LI" rather than a GetLabel lookup; the speed index
				// item below does the same with "SI".
				AddFormLayoutItem(__builder3, 1, "LI", false, 2, itemPneuLI);

				RenderFragment itemPneuSI = __builder4 =>
				{
					__builder4.OpenComponent<DxComboBox<OrderOutViewModel.ItemPneuPropItem, string>>(0);
					// Same binding pattern as the weight index: Name is stored and Value is shown,
					// written into vm.OrderOutFlowStoreExternalSpeedIndex.
					__builder4.AddComponentParameter(1, "Data", vm.ItemPneuSpeedIndexList);
					__builder4.AddComponentParameter(2, "TextFieldName", "Value");
					__builder4.AddComponentParameter(3, "ValueFieldName", "Name");
					__builder4.AddComponentParameter(4, "Value", vm.OrderOutFlowStoreExternalSpeedIndex);
					__builder4.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, OrderOutFlowStoreExternalSpeedIndex => vm.OrderOutFlowStoreExternalSpeedIndex = OrderOutFlowStoreExternalSpeedIndex));
					__builder4.AddComponentParameter(6, "ValueExpression", (Expression<Func<string>>)(() => vm.OrderOutFlowStoreExternalSpeedIndex));
					__builder4.CloseComponent();
				};
				AddFormLayoutItem(__builder3, 2, "SI", false, 2, itemPneuSI);

				RenderFragment itemPneuTreadDepth = __builder4 =>
				{
					// Binds a decimal straight to obj.TreadDepth; the text shown comes from each
					// DecimalItem's FormattedValue.
					__builder4.OpenComponent<DxComboBox<DecimalItem, decimal>>(0);
					__builder4.AddComponentParameter(1, "Data", vm.TreadDepthList);
					__builder4.AddComponentParameter(2, "ValueFieldName", "Value");
					__builder4.AddComponentParameter(3, "TextFieldName", "FormattedValue");
					// User input is allowed, so a depth not present in TreadDepthList can still be
					// typed.
					__builder4.AddComponentParameter(4, "AllowUserInput", true);
					__builder4.AddComponentParameter(5, "Value", obj.TreadDepth);
					__builder4.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<decimal>(this, TreadDepth => obj.TreadDepth = TreadDepth));
					__builder4.AddComponentParameter(7, "ValueExpression", (Expression<Func<decimal>>)(() => obj.TreadDepth));
					__builder4.CloseComponent();
				};
				AddFormLayoutItem(__builder3, 3, GetLabel("TreadDepth"), false, 2, itemPneuTreadDepth);

				// Disc type buttons follow the same select-by-highlight scheme as seasons, matched
				// on Code, with no filter applied to ItemDiscTypeDial.
				RenderFragment discType = __builder4 =>
				{
					__builder4.OpenElement(0, "div");
					foreach (var item in vm.ItemDiscTypeDial)
					{
						__builder4.OpenComponent<DxButton>(1);
						__builder4.AddComponentParameter(2, "Text", item.Name);
						__builder4.AddComponentParameter(3, "CssClass", "me-1");
						__builder4.AddComponentParameter(4, "RenderStyle", obj.DiscTypeCode == item.Code ? ButtonRenderStyle.Secondary : ButtonRenderStyle.Tertiary);
						__builder4.AddComponentParameter(5, "RenderStyleMode", ButtonRenderStyleMode.Contained);
						__builder4.AddComponentParameter(6, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, e => obj.DiscTypeCode = item.Code));
						__builder4.CloseComponent();
					}
					__builder4.CloseElement();
				};
				AddFormLayoutItem(__builder3, 4, GetLabel("DiscTypeCode"), false, 2, discType);

				RenderFragment itemPneuDimension = __builder4 =>
				{
					__builder4.OpenComponent<DxTextBox>(0);
					__builder4.AddComponentParameter(1, "Text", obj.PneuDimension);
					__builder4.AddComponentParameter(2, "TextChanged", EventCallback.Factory.Create<string>(this, _PneuDimension => obj.PneuDimension = _PneuDimension));
					__builder4.AddComponentParameter(3, "TextExpression", (Expression<Func<string>>)(() => obj.PneuDimension));
					__builder4.CloseComponent();
				};
				// BeginRow forces a new row. Dimension 4 + brand/model 4 + contact location 2 +
				// wheel cover 2 = 12.
				AddFormLayoutItem(__builder3, 5, GetLabel("PneuDimension"), true, 4, itemPneuDimension);

				RenderFragment pneuBrandModel = __builder4 =>
				{
					__builder4.OpenComponent<DxComboBox<string, string>>(0);
					__builder4.AddComponentParameter(1, "AllowUserInput", true);
					__builder4.AddComponentParameter(2, "Data", vm.ItemBrandModelList);
					__builder4.AddComponentParameter(3, "SearchMode", ListSearchMode.AutoSearch);
					// Raw input events go to PneuBrandModel_OnInput as well as the normal
					// ValueChanged binding. AllowUserInput keeps free text that is not in
					// ItemBrandModelList.
					__builder4.AddComponentParameter(4, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, PneuBrandModel_OnInput));
					__builder4.AddComponentParameter(5, "Value", obj.PneuBrandModel);
					__builder4.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, PneuBrandModel => obj.PneuBrandModel = PneuBrandModel));
					__builder4.AddComponentParameter(7, "ValueExpression", (Expression<Func<string>>)(() => obj.PneuBrandModel));
					__builder4.CloseComponent();
				};
				AddFormLayoutItem(__builder3, 6, GetLabel("PneuBrandModel"), false, 4, pneuBrandModel);

				RenderFragment contactLocation = __builder4 =>
				{
					// The store is read from the collection on every render, so the location list
					// follows the collection's current IDStore.
					var idStore = vm.Model.OrderOutFlowStoreExternalCollection.IDStore;
					// Keeps locations linked to that store, plus the entry with ID int.MinValue
					// regardless of store.
					var items = vm.ContactLocationDial.Where(i => i.IDStoreList.Contains(idStore) || i.ID == int.MinValue);
					__builder4.OpenComponent<DxComboBox<ContactLocationEntry, int>>(0);
					__builder4.AddComponentParameter(1, "Data", items);
					__builder4.AddComponentParameter(2, "ValueFieldName", "ID");
					__builder4.AddComponentParameter(3, "TextFieldName", "Code");
					// The combo is read-only whenever obj reports that IDContactLocation cannot be
					// written.
					__builder4.AddComponentParameter(4, "ReadOnly", !obj.CanWriteProperty(nameof(obj.IDContactLocation)));
					__builder4.AddComponentParameter(5, "AllowUserInput", true);
					__builder4.AddComponentParameter(6, "Value", obj.IDContactLocation);
					__builder4.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int>(this, IDContactLocation => obj.IDContactLocation = IDContactLocation));
					__builder4.AddComponentParameter(8, "ValueExpression", (Expression<Func<int>>)(() => obj.IDContactLocation));
					// Each list row shows text from the component's
					// ViewModel.GetContactLocationCodeAndAmount for that ID, while the field
					// itself shows only Code.
					__builder4.AddComponentParameter(9, "ItemTemplate", (RenderFragment<ContactLocationEntry>)(OrderOutFlowStoreExternalIDContactLocationContext => __builder5 =>
					{
						__builder5.OpenElement(0, "div");
						__builder5.AddContent(1, ViewModel.GetContactLocationCodeAndAmount(OrderOutFlowStoreExternalIDContactLocationContext.ID));
						__builder5.CloseElement();
					}));
					__builder4.CloseComponent();
				};
				AddFormLayoutItem(__builder3, 7, GetLabel("IDContactLocation"), false, 2, contactLocation);

				RenderFragment hasWheelCover = __builder4 =>
				{
					__builder4.OpenComponent<DxCheckBox<bool>>(0);
					__builder4.AddComponentParameter(1, "Checked", obj.HasWheelCover);
					__builder4.AddComponentParameter(2, "CheckedChanged", EventCallback.Factory.Create<bool>(this, _WheelCover => obj.HasWheelCover = _WheelCover));
					__builder4.AddComponentParameter(3, "CheckedExpression", (Expression<Func<bool>>)(() => obj.HasWheelCover));
					__builder4.CloseComponent();
				};
				AddFormLayoutItem(__builder3, 8, GetLabel("HasWheelCover"), false, 2, hasWheelCover);

				RenderFragment pneuDescription = __builder4 =>
				{
					__builder4.OpenComponent<DxTextBox>(0);
					__builder4.AddComponentParameter(1, "Text", obj.PneuDescription);
					__builder4.AddComponentParameter(2, "TextChanged", EventCallback.Factory.Create<string>(this, PneuDescription => obj.PneuDescription = PneuDescription));
					__builder4.AddComponentParameter(3, "TextExpression", (Expression<Func<string>>)(() => obj.PneuDescription));
					__builder4.CloseComponent();
				};
				// Third row: description 4 + disc description 4 + empty placeholder 2 + count 2 =
				// 12.
				AddFormLayoutItem(__builder3, 9, GetLabel("PneuDescription"), true, 4, pneuDescription);

				RenderFragment discDescription = __builder4 =>
				{
					__builder4.OpenComponent<DxTextBox>(0);
					__builder4.AddComponentParameter(1, "Text", obj.DiscDescription);
					__builder4.AddComponentParameter(2, "TextChanged", EventCallback.Factory.Create<string>(this, DiscDescription => obj.DiscDescription = DiscDescription));
					__builder4.AddComponentParameter(3, "TextExpression", (Expression<Func<string>>)(() => obj.DiscDescription));
					__builder4.CloseComponent();
				};
				AddFormLayoutItem(__builder3, 10, GetLabel("DiscDescription"), false, 4, discDescription);

				// An empty cell of span 2 that pushes the count field to the right end of the row.
				AddFormLayoutItem(__builder3, 11, null, false, 2, __builder4 => __builder4.AddMarkupContent(0, "<div></div>"));

				RenderFragment count = __builder4 =>
				{
					// The count is limited to 1 through 20 and shown with no decimals (N0). It is
					// held on vm, not on obj.
					__builder4.OpenComponent<DxSpinEdit<int>>(0);
					__builder4.AddComponentParameter(1, "DisplayFormat", "N0");
					__builder4.AddComponentParameter(2, "MinValue", 1);
					__builder4.AddComponentParameter(3, "MaxValue", 20);
					__builder4.AddComponentParameter(4, "Value", vm.OrderOutFlowStoreExternalCount);
					__builder4.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<int>(this, _Count => vm.OrderOutFlowStoreExternalCount = _Count));
					__builder4.AddComponentParameter(6, "ValueExpression", (Expression<Func<int>>)(() => vm.OrderOutFlowStoreExternalCount));
					__builder4.CloseComponent();
				};
				// The caption comes from the view model's resource string instead of GetLabel.
				AddFormLayoutItem(__builder3, 12, VECTONX.ViewModels.BELSADEX.Properties.Resources.OrderOutViewModel_OrderOutFlowStoreExternalCount, false, 2, count);
			}));
			__builder2.CloseComponent();
		};

	/// <summary>
	/// Renders the dimension matrix: an optional up arrow, one line per width with a button per
	/// profile, and an optional down arrow.
	/// </summary>
	protected RenderFragment<IPopupElementInfo> PopupContentTemplate(OrderOutViewModel vm) =>
		context => __builder2 =>
		{
			// The matrix is captured once per render, so the arrow clicks act on the matrix that
			// was shown.
			var matrix = vm.ItemPneuDimensionSelector.CurrentItemPneuDimensionPropMatrix;
			// The up arrow appears only while the matrix reports that more widths can be
			// prepended.
			if (matrix.CanPrependWidthItems)
			{
				__builder2.OpenComponent<DxButton>(0);
				__builder2.AddComponentParameter(1, "IconCssClass", "fa-solid fa-caret-up fa-fw");
				__builder2.AddComponentParameter(2, "CssClass", "mx-auto");
				__builder2.AddComponentParameter(3, "RenderStyle", ButtonRenderStyle.Tertiary);
				__builder2.AddComponentParameter(4, "RenderStyleMode", ButtonRenderStyleMode.Contained);
				__builder2.AddComponentParameter(5, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, e => matrix.PrependAllWidthListItems()));
				__builder2.CloseComponent();
			}
			foreach (var item in vm.ItemPneuDimensionSelector.CurrentItemPneuDimensionPropMatrix.CurrentWidthList)
			{
				// Sequence numbers inside the loop repeat for each width; this is normal for
				// Blazor loops.
				__builder2.OpenElement(6, "div");
				__builder2.AddAttribute(7, "class", "d-flex");
				__builder2.OpenElement(8, "div");
				__builder2.AddAttribute(9, "class", "align-self-center");
				// Fixed-width width label so the profile buttons of every line start at the same
				// offset.
				__builder2.AddAttribute(10, "style", "width: 2rem; min-width: 2rem;");
				__builder2.AddContent(11, item.Width);
				__builder2.CloseElement();
				__builder2.OpenElement(12, "div");
				__builder2.AddAttribute(13, "class", "d-flex flex-wrap");
				foreach (var profile in item.ProfileList)
				{
					__builder2.OpenComponent<DxButton>(14);
					__builder2.AddComponentParameter(15, "Text", profile);
					__builder2.AddComponentParameter(16, "CssClass", "ms-1");
					__builder2.AddComponentParameter(17, "RenderStyle", ButtonRenderStyle.Tertiary);
					__builder2.AddComponentParameter(18, "RenderStyleMode", ButtonRenderStyleMode.Outline);
					// The click passes this line's width and the clicked profile together to
					// SetPneuDimension.
					__builder2.AddComponentParameter(19, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, (e) => SetPneuDimension(item.Width, profile)));
					__builder2.CloseComponent();
				}
				__builder2.CloseElement();
				__builder2.CloseElement();
			}
			// The down arrow mirrors the up arrow, appending the remaining widths when
			// CanAppendWidthItems is true.
			if (matrix.CanAppendWidthItems)
			{
				__builder2.OpenComponent<DxButton>(20);
				__builder2.AddComponentParameter(21, "IconCssClass", "fa-solid fa-caret-down fa-fw");
				__builder2.AddComponentParameter(22, "CssClass", "mx-auto");
				__builder2.AddComponentParameter(23, "RenderStyle", ButtonRenderStyle.Tertiary);
				__builder2.AddComponentParameter(24, "RenderStyleMode", ButtonRenderStyleMode.Contained);
				__builder2.AddComponentParameter(25, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, e => matrix.AppendAllWidthListItems()));
				__builder2.CloseComponent();
			}
		};

	/// <summary>
	/// Wraps content in a DxFormLayoutItem. A null caption omits the Caption parameter, and
	/// BeginRow is only sent when true. The ChildContent template ignores its context and always
	/// renders content.
	/// </summary>
	private static void AddFormLayoutItem(RenderTreeBuilder builder, int sequence, string caption, bool beginRow, int colSpanMd, RenderFragment content)
	{
		// The region scopes the inner sequence numbers 0 to 4, so repeated calls in one builder do
		// not collide. Only the outer sequence argument must differ between calls.
		builder.OpenRegion(sequence);
		builder.OpenComponent<DxFormLayoutItem>(0);
		if (caption != null)
			builder.AddComponentParameter(1, "Caption", caption);
		if (beginRow)
			builder.AddComponentParameter(2, "BeginRow", true);
		builder.AddComponentParameter(3, "ColSpanMd", colSpanMd);
		builder.AddComponentParameter(4, "ChildContent", (RenderFragment<object>)(context => content));
		builder.CloseComponent();
		builder.CloseRegion();
	}
}
