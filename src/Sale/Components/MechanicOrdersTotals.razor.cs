/*
 * Shows a titled pivot table of mechanic order totals taken from the view model's SaleBoard.
 * Months run across the columns and mechanic names down the rows. Each cell holds the sum of
 * PriceUser, shown without decimals. Grand totals are hidden in both directions. A missing board
 * falls back to an empty collection, so the layout still renders with no rows.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using BRATEREX.WebClient.Views.BELSADEX.Properties;
using VECTONX.Library.BELSADEX.Sale;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components
{
    [Authorize]
    public class MechanicOrdersTotals : MechanicOrdersTotalsBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            SaleBoard saleBoard = ViewModel.Model;
            // The null-conditional together with Empty() keeps the pivot grid bound to a
            // collection even before the model is loaded.
            MechanicOrdersTotalsCollection data = saleBoard?.MechanicOrdersTotalsCollection ?? MechanicOrdersTotalsCollection.Empty();

            builder.OpenComponent<DxGridLayout>(0);
            builder.AddAttribute(1, "Columns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<DxGridLayoutColumn>(2);
                columns.CloseComponent();
            }));
            builder.AddAttribute(3, "Rows", (RenderFragment)(rows =>
            {
                rows.OpenComponent<DxGridLayoutRow>(4);
                // The title row takes its natural height, and the "1fr" row after it fills the
                // rest of the layout with the pivot grid.
                rows.AddComponentParameter(5, "Height", "auto");
                rows.CloseComponent();
                rows.OpenComponent<DxGridLayoutRow>(7);
                rows.AddComponentParameter(8, "Height", "1fr");
                rows.CloseComponent();
            }));
            builder.AddAttribute(9, "Items", (RenderFragment)(items =>
            {
                // title
                items.OpenComponent<DxGridLayoutItem>(10);
                items.AddComponentParameter(11, "Column", 0);
                items.AddComponentParameter(12, "Row", 0);
                items.AddAttribute(13, "Template", (RenderFragment)(title =>
                {
                    title.OpenElement(14, "h5");
                    title.AddContent(15, Resources.MechanicOrdersTotalsTitle);
                    title.CloseElement();
                }));
                items.CloseComponent();

                // pivot grid
                items.OpenComponent<DxGridLayoutItem>(17);
                items.AddComponentParameter(18, "Column", 0);
                items.AddComponentParameter(19, "Row", 1);
                // Vertical overflow scrolls inside the grid's cell, so the title stays visible.
                items.AddComponentParameter(20, "CssClass", "overflow-y-auto");
                items.AddAttribute(21, "Template", (RenderFragment)(content =>
                {
                    content.OpenComponent<DxPivotGrid<VECTONX.Library.BELSADEX.Sale.MechanicOrdersTotals>>(22);
                    content.AddComponentParameter(23, "Data", data);
                    // Both grand-total lines are hidden, which leaves only per-mechanic, per-month
                    // sums.
                    content.AddComponentParameter(24, "ShowColumnGrandTotals", false);
                    content.AddComponentParameter(25, "ShowRowGrandTotals", false);
                    content.AddComponentParameter(26, "Fields", (RenderFragment)(fields =>
                    {
                        fields.OpenComponent<DxPivotGridField>(27);
                        fields.AddComponentParameter(28, "Field", "MonthYear");
                        fields.AddComponentParameter(29, "Area", PivotGridFieldArea.Column);
                        fields.CloseComponent();

                        fields.OpenComponent<DxPivotGridField>(31);
                        fields.AddComponentParameter(32, "Field", "MechanicName");
                        fields.AddComponentParameter(33, "Area", PivotGridFieldArea.Row);
                        fields.CloseComponent();

                        fields.OpenComponent<DxPivotGridField>(35);
                        fields.AddComponentParameter(36, "Field", "PriceUser");
                        fields.AddComponentParameter(37, "Area", PivotGridFieldArea.Data);
                        // Each cell adds up PriceUser over all records that share a mechanic and a
                        // month.
                        fields.AddComponentParameter(38, "SummaryType", PivotGridSummaryType.Sum);
                        fields.AddAttribute(39, "DataTemplate", (RenderFragment<object>)(context => cell =>
                        {
                            // N0 rounds to a whole number with group separators. For example,
                            // 1234.56 shows as "1,235" under an English culture.
                            cell.AddContent(40, string.Format("{0:N0}", context));
                        }));
                        fields.CloseComponent();
                    }));
                    content.CloseComponent();
                }));
                items.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
