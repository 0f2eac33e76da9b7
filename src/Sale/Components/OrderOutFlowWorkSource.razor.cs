/*
 * Renders, in code, a 300-pixel panel holding a multi-select grid of work sources, with three
 * buttons beneath it. The grid appears only when WorkSourceList is non-null, and its selection is
 * kept in SelectedWorkSourceList through the change callback. The two add buttons pass the keys
 * All and Current to both CanAdd and Add, and the cancel button calls Close.
 */
using DevExpress.Blazor;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

using System.Collections.Generic;

using BRATEREX.WebClient.Views.BELSADEX.Properties;

using VECTONX.Library.Contact;
using VECTONX.ViewModels.BELSADEX.Sale;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components
{
	[Authorize]
	public class OrderOutFlowWorkSource : OrderOutFlowWorkSourceBase
	{
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// Reads WorkSourceList once, so the null check and the column fragment work with the
			// same object.
			WorkSourceDial data = WorkSourceList;

			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "style", "width: 300px;");
			// When data is null, the grid's sequence numbers 2 to 13 are skipped; because the
			// numbers are fixed, render diffing can still match the remaining elements.
			if (data != null)
			{
				builder.OpenComponent<DxGrid>(2);
				builder.AddComponentParameter(3, "Data", data);
				builder.AddComponentParameter(4, "SelectionMode", GridSelectionMode.Multiple);
				builder.AddComponentParameter(5, "VirtualScrollingEnabled", true);
				builder.AddComponentParameter(6, "SelectedDataItems", SelectedWorkSourceList);
				// Writes the grid's new selection straight back to SelectedWorkSourceList, which
				// is passed in again as SelectedDataItems on the next render.
				builder.AddComponentParameter(7, "SelectedDataItemsChanged",
					EventCallback.Factory.Create<IReadOnlyList<object>>(this, value => SelectedWorkSourceList = value));
				builder.AddAttribute(8, "Columns", (RenderFragment)(columns =>
				{
					// A read-only source gets no selection column, so only the Name column is
					// shown.
					if (!data.IsReadOnly)
					{
						columns.OpenComponent<DxGridSelectionColumn>(9);
						columns.AddComponentParameter(10, "Width", "30px");
						columns.CloseComponent();
					}
					columns.OpenComponent<DxGridDataColumn>(11);
					columns.AddComponentParameter(12, "Caption", data.GetFriendlyName("Name"));
					columns.AddComponentParameter(13, "FieldName", "Name");
					columns.CloseComponent();
				}));
				builder.CloseComponent();
			}
			builder.CloseElement();
			builder.AddMarkupContent(14, "\r\n");

			builder.OpenElement(15, "div");
			builder.AddAttribute(16, "class", "mt-2 text-end");

			builder.OpenComponent<DxButton>(17);
			builder.AddComponentParameter(18, "IconCssClass", AcceptButtonIconCssClass);
			builder.AddComponentParameter(19, "RenderStyle", ButtonRenderStyle.Primary);
			builder.AddComponentParameter(20, "Text", Resources.OrderOutFlowWorkSource_AddAll);
			// The Enabled state and the click action share the key All, so the button is active
			// exactly when CanAdd approves what Add will be asked to do.
			builder.AddComponentParameter(21, "Enabled", CanAdd("All"));
			builder.AddComponentParameter(22, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => Add("All")));
			builder.CloseComponent();
			builder.AddMarkupContent(23, "\r\n\t");

			builder.OpenComponent<DxButton>(24);
			builder.AddComponentParameter(25, "IconCssClass", AcceptButtonIconCssClass);
			builder.AddComponentParameter(26, "RenderStyle", ButtonRenderStyle.Primary);
			builder.AddComponentParameter(27, "Text", Resources.OrderOutFlowWorkSource_AddCurrent);
			builder.AddComponentParameter(28, "Enabled", CanAdd("Current"));
			builder.AddComponentParameter(29, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => Add("Current")));
			builder.CloseComponent();
			builder.AddMarkupContent(30, "\r\n\t");

			builder.OpenComponent<DxButton>(31);
			builder.AddComponentParameter(32, "IconCssClass", CancelButtonIconCssClass);
			builder.AddComponentParameter(33, "RenderStyle", ButtonRenderStyle.Secondary);
			builder.AddComponentParameter(34, "Text", CancelButtonText);
			builder.AddComponentParameter(35, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
			builder.CloseComponent();

			builder.CloseElement();
		}
	}
}
