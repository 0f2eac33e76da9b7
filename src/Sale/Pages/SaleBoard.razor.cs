/*
 * Renders the sale board at the root route for authorized users by building the render tree
 * directly. The view model is cascaded to all descendants, and five panel components are placed in
 * a grid layout of three columns and two rows. Nothing is rendered until both the view model and
 * its Model exist. The helpers each emit one layout element and use a run of sequence numbers
 * starting at the one they are given.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components;
using VECTONX.ViewModels.BELSADEX.Sale;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Pages;

[Authorize]
[Route("/")]
public class SaleBoard : SaleBoardBase {
	protected override void BuildRenderTree(RenderTreeBuilder __builder) {
		var viewModel = this.ViewModel;
		var model = this.ViewModel?.Model;
		// With either value null the page renders empty; a later render once both are set builds
		// the board.
		if (viewModel is null || model is null) { return; }
		__builder.OpenComponent<CascadingValue<SaleBoardViewModel>>(0);
		__builder.AddComponentParameter(1, "Value", viewModel);
		// A fixed cascading value is not watched for changes, so descendants do not re-render just
		// because this value is reassigned.
		__builder.AddComponentParameter(2, "IsFixed", true);
		__builder.AddAttribute(3, "ChildContent", (RenderFragment)(layout => {
			layout.OpenComponent<DxGridLayout>(4);
			layout.AddComponentParameter(5, "ColumnSpacing", "8px");
			layout.AddComponentParameter(6, "RowSpacing", "8px");
			layout.AddAttribute(7, "Columns", (RenderFragment)(columns => {
				// Columns and rows step by 3 because each helper uses sequence and sequence+1;
				// items step by 6 because AddItem uses sequence through sequence+4, e.g. the item
				// at 23 takes 23–27 and the next starts at 29.
				AddColumn(columns, 8, "1fr");
				AddColumn(columns, 11, "1fr");
				// The two 1fr columns split the space left over after the auto column is sized to
				// its content.
				AddColumn(columns, 14, "auto");
			}));
			layout.AddAttribute(16, "Rows", (RenderFragment)(rows => {
				AddRow(rows, 17, "1fr");
				AddRow(rows, 20, "1fr");
			}));
			layout.AddAttribute(22, "Items", (RenderFragment)(items => {
				// Column and row are zero-based: three panels fill the top row, the bottom row
				// holds two under the first two columns, and cell (2,1) stays empty.
				AddItem<OrderOutOpenedByFlagTotals>(items, 23, 0, 0);
				AddItem<OrderOutFlowOpenedByWebShop>(items, 29, 1, 0);
				AddItem<OrderOutFlowOpenedByWebShopTotals>(items, 35, 2, 0);
				AddItem<OrderOutOutput>(items, 41, 0, 1);
				AddItem<MechanicOrdersTotals>(items, 47, 1, 1);
			}));
			layout.CloseComponent();
		}));
		__builder.CloseComponent();
	}

	private static void AddColumn(RenderTreeBuilder builder, int sequence, string width) {
		builder.OpenComponent<DxGridLayoutColumn>(sequence);
		builder.AddComponentParameter(sequence + 1, "Width", width);
		builder.CloseComponent();
	}

	private static void AddRow(RenderTreeBuilder builder, int sequence, string height) {
		builder.OpenComponent<DxGridLayoutRow>(sequence);
		builder.AddComponentParameter(sequence + 1, "Height", height);
		builder.CloseComponent();
	}

	private static void AddItem<TComponent>(RenderTreeBuilder builder, int sequence, int column, int row) where TComponent : IComponent {
		builder.OpenComponent<DxGridLayoutItem>(sequence);
		builder.AddComponentParameter(sequence + 1, "Column", column);
		builder.AddComponentParameter(sequence + 2, "Row", row);
		// Each panel is created with no parameters of its own.
		builder.AddAttribute(sequence + 3, "Template", (RenderFragment)(template => {
			template.OpenComponent<TComponent>(sequence + 4);
			template.CloseComponent();
		}));
		builder.CloseComponent();
	}
}
