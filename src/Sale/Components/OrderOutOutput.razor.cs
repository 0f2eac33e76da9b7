/*
 * Shows a titled pivot table of order outputs taken from the view model's Model. A two-row grid
 * layout puts the heading in an auto-height row and the pivot grid in a row that takes the
 * remaining height and scrolls vertically. The pivot groups rows by Name, then ObjectTypeName,
 * groups columns by Year, then Month, and sums Value in each cell.
 */
using DevExpress.Blazor;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using BRATEREX.WebClient.Views.BELSADEX.Properties;

using VECTONX.Library.Contact;
using VECTONX.Library.BELSADEX.Sale;
using VECTONX.ViewModels.BELSADEX.Sale;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components
{
	[Authorize]
	public class OrderOutOutput : OrderOutOutputBase
	{
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			SaleBoard model = ViewModel.Model;
			// A null Model falls back to an empty collection, so the pivot grid is still rendered,
			// just with no data.
			OrderOutOutputCollection data = model?.OrderOutOutputCollection ?? OrderOutOutputCollection.Empty();

			builder.OpenComponent<DxGridLayout>(0);
			builder.AddAttribute(1, "Columns", (RenderFragment)(columns =>
			{
				columns.OpenComponent<DxGridLayoutColumn>(2);
				columns.CloseComponent();
			}));
			builder.AddAttribute(3, "Rows", (RenderFragment)(rows =>
			{
				rows.OpenComponent<DxGridLayoutRow>(4);
				rows.AddComponentParameter(5, "Height", "auto");
				rows.CloseComponent();
				rows.AddMarkupContent(6, "\r\n\t\t");
				// The 1fr row takes all the height left after the auto-sized title row.
				rows.OpenComponent<DxGridLayoutRow>(7);
				rows.AddComponentParameter(8, "Height", "1fr");
				rows.CloseComponent();
			}));
			builder.AddAttribute(9, "Items", (RenderFragment)(items =>
			{
				items.OpenComponent<DxGridLayoutItem>(10);
				items.AddComponentParameter(11, "Column", 0);
				items.AddComponentParameter(12, "Row", 0);
				items.AddAttribute(13, "Template", (RenderFragment)(title =>
				{
					title.OpenElement(14, "h5");
					title.AddContent(15, Resources.OrderOutOutputTitle);
					title.CloseElement();
				}));
				items.CloseComponent();
				items.AddMarkupContent(16, "\r\n\t\t");
				items.OpenComponent<DxGridLayoutItem>(17);
				items.AddComponentParameter(18, "Column", 0);
				items.AddComponentParameter(19, "Row", 1);
				items.AddComponentParameter(20, "CssClass", "overflow-y-auto");
				// Sequence numbers continue from 22 inside BuildPivotGrid, so every frame in this
				// component keeps a distinct, fixed number.
				items.AddAttribute(21, "Template", (RenderFragment)(content => BuildPivotGrid(content, data)));
				items.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private static void BuildPivotGrid(RenderTreeBuilder builder, OrderOutOutputCollection data)
		{
			builder.OpenComponent<DxPivotGrid<VECTONX.Library.BELSADEX.Sale.OrderOutOutput>>(22);
			builder.AddComponentParameter(23, "Data", data);
			// Grand totals are turned off for both rows and columns.
			builder.AddComponentParameter(24, "ShowColumnGrandTotals", false);
			builder.AddComponentParameter(25, "ShowRowGrandTotals", false);
			builder.AddAttribute(26, "ChildContent", (RenderFragment)BuildPivotGridFields);
			builder.CloseComponent();
		}

		private static void BuildPivotGridFields(RenderTreeBuilder builder)
		{
			// Field order sets the nesting: Name is the outer row group with ObjectTypeName inside
			// it, and Year and Month nest the same way for columns.
			builder.OpenComponent<DxPivotGridField>(27);
			builder.AddComponentParameter(28, "Field", "Name");
			builder.AddComponentParameter(29, "Area", PivotGridFieldArea.Row);
			builder.CloseComponent();
			builder.AddMarkupContent(30, "\r\n\t\t\t\t\t");

			builder.OpenComponent<DxPivotGridField>(31);
			builder.AddComponentParameter(32, "Field", "ObjectTypeName");
			builder.AddComponentParameter(33, "Area", PivotGridFieldArea.Row);
			builder.CloseComponent();
			builder.AddMarkupContent(34, "\r\n\t\t\t\t\t");

			builder.OpenComponent<DxPivotGridField>(35);
			builder.AddComponentParameter(36, "Field", "Year");
			builder.AddComponentParameter(37, "Area", PivotGridFieldArea.Column);
			builder.CloseComponent();
			builder.AddMarkupContent(38, "\r\n\t\t\t\t\t");

			builder.OpenComponent<DxPivotGridField>(39);
			builder.AddComponentParameter(40, "Field", "Month");
			builder.AddComponentParameter(41, "Area", PivotGridFieldArea.Column);
			builder.CloseComponent();
			builder.AddMarkupContent(42, "\r\n\t\t\t\t\t");

			builder.OpenComponent<DxPivotGridField>(43);
			builder.AddComponentParameter(44, "Field", "Value");
			builder.AddComponentParameter(45, "Area", PivotGridFieldArea.Data);
			// Summing adds every Value that falls in a cell's Name, ObjectTypeName, Year and Month
			// group; two rows of 400 and 600 give 1000.
			builder.AddComponentParameter(46, "SummaryType", PivotGridSummaryType.Sum);
			builder.AddAttribute(47, "DataTemplate", (RenderFragment<object>)(context => cell =>
			{
				// Each summed cell is shown with no decimals and with the culture's group
				// separators; for example, 1234567.8 becomes 1,234,568 under an en-US culture.
				cell.AddContent(48, string.Format("{0:N0}", context));
			}));
			builder.CloseComponent();
		}
	}
}
