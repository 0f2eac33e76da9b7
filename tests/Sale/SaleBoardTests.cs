/*
 * Tests the sale board and its panels, each reading a shared SaleBoardViewModel cascaded from the
 * board. The constructor stubs the JavaScript calls that subscribe to and unsubscribe from
 * document visibility changes. It then seeds five orders that differ in state, date, customer and
 * web shop, with their lines, through the Order and Line helpers. Panel renders one panel under an
 * initialized view model, so a test checks that panel's markup alone. The board tests cover
 * refreshing when the tab shows again, a refresh that fails after the browser has gone, and panels
 * dropping their PropertyChanged handlers when removed.
 */
using BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components;
using BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Pages;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using VECTONX.ViewModels.BELSADEX.Sale;

namespace BRATEREX.WebClient.Tests.Sale;

public class SaleBoardTests : TestBase
{
	private static readonly DateTime Today = DateTime.Today;

	public SaleBoardTests()
	{
		// Both interop calls match any arguments; subscribing returns 1.
		JSInterop.Setup<int>("tyreservice.subscribeDocumentVisibilityChange", _ => true).SetResult(1);
		JSInterop.SetupVoid("tyreservice.unsubscribeDocumentVisibilityChange", _ => true);
		Insert("Contact", new { ID = 1, IDObjectType = 3, Name = "Jan Novak" });
		Insert("Contact", new { ID = 2, IDObjectType = 1, Name = "Auto Trans" });
		// Orders 60, 61 and 64 are open (state 0), 62 is closed with total 1500 and 63 has state
		// -1. Orders 61 and 64 come from web shops 2 and 1, and only 61 is a pickup.
		Order(60, 0, workFlag: 5, date: Today.AddDays(-40));
		Order(61, 0, webShop: 2, pickup: true, date: Today);
		Order(62, 1, customer: 2, date: new DateTime(2026, 11, 3), total: 1500m);
		Order(63, -1, date: Today);
		Order(64, 0, webShop: 1, date: Today.AddDays(-100));
		// Order 62's service line earns 4 × 15 = 60 in rewards for source 2. Order 61's service
		// line is worth 1 × 100 in the current month.
		Line(60, service: true, amount: 2, price: 400, reward: 50, sources: new[] { 1, 3 });
		Line(60, amount: 4, price: 25);
		Line(61, amount: 4, price: 2000, state: "AcceptedON", name: "Winter tyre");
		Line(61, service: true, amount: 1, price: 100, reward: 50, state: "NEW");
		Line(62, service: true, amount: 4, price: 100, reward: 15, sources: new[] { 2 });
		Line(64, amount: 2, price: 500, state: "AcceptedON");
	}

	/// <summary>
	/// Optional IDs default to int.MinValue, which leaves them unset. The number is OV26-000
	/// followed by the id, e.g. OV26-00060 for 60, so two-digit ids give five digits. Total incl.
	/// VAT is total × 1.21, e.g. 1815 for 1500.
	/// </summary>
	private static void Order(int id, int state, int customer = 1, int workFlag = int.MinValue, int webShop = int.MinValue, bool pickup = false, DateTime date = default, decimal total = 0) =>
		Insert("Doc", new
		{
			ID = id, IDObjectType = 10003, DocNumber = $"OV26-000{id}", IDState = state, DocDate = date.ToString("yyyy-MM-dd"), IDContactCustomer = customer,
			WorkFlag = workFlag, IDWebShop = webShop, IDAttribute = pickup ? 1 : int.MinValue, PriceTotalExclVAT = total, PriceTotalInclVAT = total * 1.21m, IDCurrency = 1,
		});

	/// <summary>
	/// reward is typed object, so leaving it out inserts null rather than a number; sources default
	/// to an empty list.
	/// </summary>
	private static void Line(int doc, bool service = false, decimal amount = 1, decimal price = 0, object reward = null, int[] sources = null, string state = null, string name = "Line") =>
		Insert("OrderOutFlow", new
		{
			IDDoc = doc, IsService = service, ItemName = name, Amount = amount, PriceUnitExclVATExternal = price, RewardUnit = reward,
			IDWorkSourceList = sources ?? Array.Empty<int>(), B2CFlowStateCode = state,
		});

	/// <summary>A panel under the board's view model, as the board cascades it.</summary>
	private IRenderedComponent<CascadingValue<SaleBoardViewModel>> Panel<TPanel>() where TPanel : IComponent
	{
		// The view model is loaded synchronously before rendering. IsFixed tells the cascade its
		// value never changes, so the panel takes it without subscribing to cascade updates.
		var vm = Services.GetRequiredService<SaleBoardViewModel>();
		vm.InitializeAsync().Wait();
		return Render<CascadingValue<SaleBoardViewModel>>(p => p.Add(c => c.Value, vm).Add(c => c.IsFixed, true).AddChildContent<TPanel>());
	}

	[Fact]
	public void BoardPlacesItsPanelsAndRefreshesWhenTheTabShowsAgain()
	{
		// isDocumentHidden returns false, so the visibility handler refreshes. Calling the handler
		// through InvokeAsync runs it on the renderer's dispatcher, and order 65's new line then
		// appears in the board's markup.
		JSInterop.Setup<bool>("tyreservice.isDocumentHidden").SetResult(false);
		var board = Render<SaleBoard>();
		board.WaitForAssertion(() => Assert.Equal(new[] { "Open orders", "Open web shop orders", "Output by month", "Mechanics' rewards by month" },
			board.FindAll("h5").Select(h => h.TextContent)));
		Assert.Equal(3, board.FindAll(".button-total").Count);

		Order(65, 0, webShop: 2, date: Today);
		Line(65, amount: 2, price: 10, name: "Summer tyre");
		board.InvokeAsync(() => board.Instance.Document_VisibilityChanged());
		board.WaitForAssertion(() => Assert.Contains("Summer tyre", board.Markup));
	}

	[Fact]
	public async Task ARefreshThatFailsOnceTheBrowserHasGoneIsNotThrown()
	{
		// isDocumentHidden throws TaskCanceledException here; the handler must not let it escape,
		// and the board still shows its four panel headings.
		JSInterop.Setup<bool>("tyreservice.isDocumentHidden").SetException(new TaskCanceledException());
		var board = Render<SaleBoard>();
		// xunit fails the test when an async void method it calls throws.
		board.Instance.Document_VisibilityChanged();
		Assert.Equal(4, board.FindAll("h5").Count);
		// A tick (on a thread of its own, as the timer's) whose check fails starts the timer again.
		var timer = await Task.Run(() => Tick(board.Instance));
		board.WaitForAssertion(() => Assert.True(timer.Enabled));
	}

	[Fact]
	public async Task PanelsLetGoOfTheBoardsViewModelWhenTheyAreRemoved()
	{
		var vm = Services.GetRequiredService<SaleBoardViewModel>();
		await vm.InitializeAsync();
		var panels = new[] { typeof(OrderOutOpenedByFlagTotals), typeof(OrderOutFlowOpenedByWebShop), typeof(OrderOutFlowOpenedByWebShopTotals), typeof(OrderOutOutput),
			typeof(MechanicOrdersTotals), typeof(FlowDebtInvoiceByDateRangeTotals), typeof(SaleStatisticsByObjectType) };
		var board = Render<CascadingValue<SaleBoardViewModel>>(p => p.Add(c => c.Value, vm).AddChildContent(b =>
		{
			foreach (var panel in panels) { b.OpenComponent(0, panel); b.CloseComponent(); }
		}));
		// Reads the private field behind ViewModelBase's PropertyChanged event by reflection. Its
		// invocation list holds one handler per rendered panel. Re-rendering with empty content
		// disposes the panels, which must leave the field null.
		var handlers = typeof(AvalancheX.Client.ViewModelBase).GetField("PropertyChanged", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		Assert.Equal(panels.Length, ((Delegate)handlers.GetValue(vm)).GetInvocationList().Length);

		board.Render(p => p.Add(c => c.Value, vm).AddChildContent(""));
		Assert.Null(handlers.GetValue(vm));
	}

	[Fact]
	public void OpenOrdersAreCountedByWorkFlag()
	{
		var panel = Panel<OrderOutOpenedByFlagTotals>();
		var rows = panel.FindAll("tbody tr");
		// Open orders are 60, 61 and 64: the two without a work flag count as Not checked and
		// order 60 as Ready, for a footer of 3.
		Assert.Equal(new[] { "Not checked 2", "Ready 1" }, rows.Select(r => string.Join(" ", r.Children.Select(c => c.TextContent.Trim()))));
		Assert.Contains("fw-bold", rows[0].ClassName);
		Assert.DoesNotContain("fw-bold", rows[1].ClassName);
		Assert.Equal("3", panel.Find("tfoot").TextContent.Trim());
	}

	[Fact]
	public void WebShopPanelsListTheOpenLinesAndCountThem()
	{
		var panel = Panel<OrderOutFlowOpenedByWebShop>();
		var rows = panel.FindAll("tbody tr");
		// The three rows are the lines of the open web-shop orders, two from 61 and one from 64;
		// order 60 has no web shop, and 62 and 63 are not open. The winter tyre line links to its
		// order and shows today's date.
		Assert.Equal(3, rows.Count);
		var tyre = rows.Single(r => r.TextContent.Contains("Winter tyre"));
		Assert.NotNull(tyre.QuerySelector("img.webshop-logo"));
		Assert.Equal("sale/orderout/61", tyre.QuerySelector("a").GetAttribute("href"));
		Assert.Contains("Accepted online", tyre.TextContent);
		Assert.Contains("not ready", tyre.TextContent, StringComparison.OrdinalIgnoreCase);
		Assert.Contains(Today.ToString("d"), tyre.TextContent);
		Assert.Contains("50.00", rows.Single(r => r.TextContent.Contains("NEW") || r.TextContent.Contains("New")).TextContent);
		Assert.Contains("Tyres Online", rows.Single(r => r.TextContent.Contains("OV26-00064")).TextContent);

		var totals = Panel<OrderOutFlowOpenedByWebShopTotals>();
		Assert.NotNull(totals.Find("img.webshop-logo"));
		Assert.Equal(new[] { "1", "2", "0" }, totals.FindAll(".button-total").Select(b => b.TextContent));
	}

	[Fact]
	public void PivotsSumOutputAndRewardsByMonth()
	{
		// Output lists the customer of closed order 62 with its total of 1,500, alongside a
		// Company row.
		var output = Panel<OrderOutOutput>();
		Assert.Contains("Auto Trans", output.Find("tbody").TextContent);
		Assert.Contains("Company", output.Find("tbody").TextContent);
		Assert.Contains("2026", output.Find("thead").TextContent);
		Assert.Contains("1,500", output.Find("tbody").TextContent);

		var mechanics = Panel<MechanicOrdersTotals>();
		var workshop = mechanics.FindAll("tbody tr").Single(r => r.TextContent.Contains("Workshop"));
		Assert.Contains("50", workshop.TextContent);
		// Tyre bay 2's 60 is order 62's 4 × 15 reward. The header includes the month of order 60,
		// dated 40 days back.
		Assert.Contains("60", mechanics.FindAll("tbody tr").Single(r => r.TextContent.Contains("Tyre bay 2")).TextContent);
		Assert.Contains(Today.AddDays(-40).ToString("yyyy-MM"), mechanics.Find("thead").TextContent);
	}

	[Fact]
	public void DebtAndSalesPanelsShowTheirFigures()
	{
		var debt = Panel<FlowDebtInvoiceByDateRangeTotals>();
		var rows = debt.FindAll("tbody tr").Select(r => r.TextContent).ToList();
		Assert.Equal(3, rows.Count);
		Assert.Contains("0-30 days", rows[0]);
		Assert.Contains("31-60 days", rows[1]);
		Assert.Contains("over 90 days", rows[2]);
		Assert.Contains("3", debt.Find("tfoot").TextContent);
		Assert.Contains("Kč", debt.Find("tfoot").TextContent);

		var sales = Panel<SaleStatisticsByObjectType>();
		Assert.Equal(new[] { "Services", "Goods" }, sales.FindAll(".dx-chart-legend-item").Select(l => l.TextContent.Trim()));
		var services = sales.FindAll(".dx-chart-bar[data-series='Services']");
		// The current month's services bar is labelled 0.1K, from order 61's single service at
		// 100. Order 60 lies 40 days back, which always falls in an earlier month.
		Assert.Contains(services, b => b.GetAttribute("data-argument") == Today.ToString("MMM yyyy") && b.QuerySelector(".dx-chart-label")?.TextContent == "0.1K");
	}
}
