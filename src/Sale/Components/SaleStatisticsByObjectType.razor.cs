/*
 * Draws a titled stacked bar chart of sales by month, split into service and goods, from the view
 * model's Model. A two-row grid layout puts a heading above a chart row that fills the remaining
 * height. Both series read the same collection, each keeping only rows of one object type. Each
 * series sums SalesPrice per MonthName, and the two sums stack into one bar per month.
 */
using DevExpress.Blazor;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using BRATEREX.WebClient.Views.BELSADEX.Properties;

using VECTONX.Library.Contact;
using VECTONX.Library.BELSADEX.Sale;
using VECTONX.ViewModels.BELSADEX.Sale;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components
{
	[Authorize]
	public class SaleStatisticsByObjectType : SaleStatisticsByObjectTypeBase
	{
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// vm is captured by the series fragments, which use it to name each series through
			// GetObjectTypeName.
			SaleBoardViewModel vm = ViewModel;
			SaleBoard model = vm.Model;
			// A missing Model gives an empty collection, so the chart still renders, just with no
			// bars.
			SaleStatisticsByObjectTypeCollection data = model?.SaleStatisticsByObjectTypeCollection ?? SaleStatisticsByObjectTypeCollection.Empty();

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
					title.AddContent(15, Resources.SaleStatisticsByObjectTypeTitle);
					title.CloseElement();
				}));
				items.CloseComponent();
				items.AddMarkupContent(16, "\r\n\t\t");
				items.OpenComponent<DxGridLayoutItem>(17);
				items.AddComponentParameter(18, "Column", 0);
				items.AddComponentParameter(19, "Row", 1);
				items.AddAttribute(20, "Template", (RenderFragment)(content =>
				{
					content.OpenComponent<DxChart<VECTONX.Library.BELSADEX.Sale.SaleStatisticsByObjectType>>(21);
					content.AddComponentParameter(22, "Data", data);
					// The chart is sized to 100 percent and capped by mh-100, so it fits the 1fr
					// row instead of growing past it.
					content.AddComponentParameter(23, "CssClass", "mh-100");
					content.AddComponentParameter(24, "Height", "100%");
					content.AddComponentParameter(25, "Width", "100%");
					// Each series point is passed to
					// SaleStatisticsByObjectTypeGrid_CustomizeSeriesPoint before it is drawn.
					content.AddComponentParameter(26, "CustomizeSeriesPoint", new Action<ChartSeriesPointCustomizationSettings>(SaleStatisticsByObjectTypeGrid_CustomizeSeriesPoint));
					content.AddAttribute(27, "ChildContent", (RenderFragment)(series =>
					{
						// The generic arguments fix the point type, a string month argument and a
						// decimal value, matching the ArgumentField and ValueField expressions.
						series.OpenComponent<DxChartStackedBarSeries<VECTONX.Library.BELSADEX.Sale.SaleStatisticsByObjectType, string, decimal>>(28);
						series.AddComponentParameter(29, "ArgumentField", (Expression<Func<VECTONX.Library.BELSADEX.Sale.SaleStatisticsByObjectType, string>>)(i => i.MonthName));
						// Only rows whose IDObjectType equals SaleBoard.ObjectTypeService feed
						// this series; rows of any other type appear in neither series.
						series.AddComponentParameter(30, "Filter", (Expression<Func<VECTONX.Library.BELSADEX.Sale.SaleStatisticsByObjectType, bool>>)(i => i.IDObjectType == SaleBoard.ObjectTypeService));
						series.AddComponentParameter(31, "Name", vm.GetObjectTypeName(SaleBoard.ObjectTypeService));
						// The cast selects the decimal overload of Enumerable.Sum; for a month
						// with service rows of 1200 and 800, the bar segment is 2000.
						series.AddComponentParameter(32, "SummaryMethod", (Func<IEnumerable<decimal>, decimal>)Enumerable.Sum);
						series.AddComponentParameter(33, "ValueField", (Expression<Func<VECTONX.Library.BELSADEX.Sale.SaleStatisticsByObjectType, decimal>>)(i => i.SalesPrice));
						series.AddAttribute(34, "ChildContent", (RenderFragment)(label =>
						{
							label.OpenComponent<DxChartSeriesLabel>(35);
							// Labels show values in the thousands format instead of as raw
							// decimals.
							label.AddComponentParameter(36, "ValueFormat", ChartElementFormat.Thousands(null));
							label.CloseComponent();
						}));
						series.CloseComponent();
						series.AddMarkupContent(37, "\r\n\t\t\t\t\t");

						// The goods series repeats the service series with only the filter and the
						// name changed, so both stack on the same MonthName arguments.
						series.OpenComponent<DxChartStackedBarSeries<VECTONX.Library.BELSADEX.Sale.SaleStatisticsByObjectType, string, decimal>>(38);
						series.AddComponentParameter(39, "ArgumentField", (Expression<Func<VECTONX.Library.BELSADEX.Sale.SaleStatisticsByObjectType, string>>)(i => i.MonthName));
						series.AddComponentParameter(40, "Filter", (Expression<Func<VECTONX.Library.BELSADEX.Sale.SaleStatisticsByObjectType, bool>>)(i => i.IDObjectType == SaleBoard.ObjectTypeGoods));
						series.AddComponentParameter(41, "Name", vm.GetObjectTypeName(SaleBoard.ObjectTypeGoods));
						series.AddComponentParameter(42, "SummaryMethod", (Func<IEnumerable<decimal>, decimal>)Enumerable.Sum);
						series.AddComponentParameter(43, "ValueField", (Expression<Func<VECTONX.Library.BELSADEX.Sale.SaleStatisticsByObjectType, decimal>>)(i => i.SalesPrice));
						series.AddAttribute(44, "ChildContent", (RenderFragment)(label =>
						{
							label.OpenComponent<DxChartSeriesLabel>(45);
							label.AddComponentParameter(46, "ValueFormat", ChartElementFormat.Thousands(null));
							label.CloseComponent();
						}));
						series.CloseComponent();
					}));
					content.CloseComponent();
				}));
				items.CloseComponent();
			}));
			builder.CloseComponent();
		}
	}
}
