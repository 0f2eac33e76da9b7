/*
 * Exercises the order page's line grid: cell edits and the totals footer, the service catalogue
 * dialog, general lines and deletion, the work-source dialog, the alternative description and
 * receiving a supplier line in store. The constructor seeds order 60 with a main service line, a
 * main article line with a backorder and a store, and a sub line marked IsMainFlow false, then
 * renders the dialog host. Helpers locate a row by any text it contains, a cell by its header
 * caption and commands by their title. Results are checked both in the grid markup and in the Db
 * rows the page writes.
 */
using BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Pages;
using Microsoft.AspNetCore.Components.Web;

namespace BRATEREX.WebClient.Tests.Sale;

public class OrderOutFlowTests : TestBase
{
	private readonly IRenderedComponent<AvalancheX.WasmClient.Components.ViewHost> dialogs;

	public OrderOutFlowTests()
	{
		Insert("Contact", new { ID = 1, IDObjectType = 1, Name = "Auto Trans", City = "Brno", IDPartnerType = 1001, IDRoleList = new[] { 3010 } });
		Insert("Doc", new { ID = 60, IDObjectType = 10003, DocNumber = "OV26-00060", IDState = 0, DocDate = "2026-12-01", IDContactCustomer = 1, IDCurrency = 1 });
		Insert("OrderOutFlow", new { ID = 600, IDDoc = 60, IsService = true, ItemName = "Tyre change", ItemCode = "TS-01", UnitName = "pcs", Amount = 2m, VATRate = 21m, RewardUnit = 10m, PriceUnitExclVATExternal = 100m, PriceUnitInclVATExternal = 121m, IDWorkSourceList = new[] { 1 } });
		Insert("OrderOutFlow", new { ID = 601, IDDoc = 60, ItemName = "Winter tyre", ItemCode = "WT-1", UnitName = "pcs", Amount = 4m, AmountBackorder = 1m, VATRate = 21m, IDStore = 2, B2CFlowStateCode = "ACC", PriceUnitExclVATExternal = 1000m, PriceUnitInclVATExternal = 1210m });
		Insert("OrderOutFlow", new { ID = 602, IDDoc = 60, IsMainFlow = false, ItemName = "Valve", ItemCode = "V-1", UnitName = "pcs", Amount = 1m, VATRate = 21m, PriceUnitExclVATExternal = 50m, PriceUnitInclVATExternal = 60.5m });
		dialogs = Render<AvalancheX.WasmClient.Components.ViewHost>();
	}

	private IRenderedComponent<OrderOut> Order(int idDoc = 60) => Render<OrderOut>(p => p.Add(o => o.IDDoc, idDoc));

	/// <summary>
	/// Single throws if no row or more than one row contains the text, so each searched text must
	/// be unique within the grid.
	/// </summary>
	private static AngleSharp.Dom.IElement Row(IRenderedComponent<OrderOut> page, string text) =>
		page.FindAll(".dx-grid tbody tr").Single(r => r.TextContent.Contains(text));

	/// <summary>
	/// Locates the column by its trimmed header caption, then returns that child of the row found
	/// by text.
	/// </summary>
	private static AngleSharp.Dom.IElement Cell(IRenderedComponent<OrderOut> page, string row, string caption)
	{
		var index = page.FindAll(".dx-grid thead th").ToList().FindIndex(h => h.TextContent.Trim() == caption);
		return Row(page, row).Children[index];
	}

	private static AngleSharp.Dom.IElement Command(IRenderedComponent<OrderOut> page, string command) => page.Find($".dx-grid-toolbar button[title='{command}']");

	/// <summary>
	/// The click's task is discarded, so a command that waits for the dialog it opens to close does
	/// not block the test.
	/// </summary>
	private static void Open(IRenderedComponent<OrderOut> page, string command) => _ = Command(page, command).ClickAsync(new MouseEventArgs());

	/// <summary>
	/// Joins only the footer cells that have text, separated by '|'; an empty cell, such as a
	/// missing currency symbol, simply leaves one part fewer.
	/// </summary>
	private static string Footer(IRenderedComponent<OrderOut> page) => string.Join("|", page.FindAll(".dx-grid tfoot td").Select(d => d.TextContent.Trim()).Where(t => t != ""));

	[Fact]
	public void GridShowsLinesWithTotalsAndSavesCellEditsOfMainLines()
	{
		var page = Order();
		// The test expects the line with a backorder to show the warning icon and red cells, and
		// the service line neither.
		Assert.Contains("fa-house-circle-exclamation", Row(page, "Winter tyre").InnerHtml);
		Assert.NotEmpty(Row(page, "Winter tyre").QuerySelectorAll("td.text-danger"));
		Assert.Empty(Row(page, "Tyre change").QuerySelectorAll("td.text-danger"));
		Assert.Equal("Tyre bay 1", Cell(page, "Tyre change", "Work sources").TextContent.Trim());
		// Totals of the main lines only (the valve is a sub line), the order's currency and the rewards.
		Assert.Equal("4,200.00|5,082.00|Kč|20.00", Footer(page));

		Cell(page, "Tyre change", "Amount").Click();
		// Totals start at 4,200.00 = 2 × 100 + 4 × 1000, 5,082.00 = 2 × 121 + 4 × 1210 and rewards
		// 20.00 = 2 × 10. An edit is written to the database at once, without a save. Amount 3
		// raises the totals by 100 and 121 to 4,300.00 and 5,203.00, and the rewards to 30.00.
		page.Find(".dx-grid-cell-editor").Change("3");
		Assert.Equal(3m, Db["OrderOutFlow"].Get(600).GetDecimal("Amount"));
		Assert.Equal("4,300.00|5,203.00|Kč|30.00", Footer(page));

		Cell(page, "Tyre change", "Unit price incl. VAT").Click();
		// A negative price is not kept: entering -10 leaves both unit prices at 0.
		page.Find(".dx-grid-cell-editor").Change("-10");
		Assert.Equal((0m, 0m), (Db["OrderOutFlow"].Get(600).GetDecimal("PriceUnitInclVATExternal"), Db["OrderOutFlow"].Get(600).GetDecimal("PriceUnitExclVATExternal")));

		Cell(page, "Tyre change", "Unit price excl. VAT").Click();
		// Entering the price excl. VAT recomputes the price incl. VAT at the line's 21 % rate: 200
		// × 1.21 = 242, both in the grid and in the database.
		page.Find(".dx-grid-cell-editor").Change("200");
		Assert.Equal("242.00", Cell(page, "Tyre change", "Unit price incl. VAT").TextContent.Trim());
		Assert.Equal(242m, Db["OrderOutFlow"].Get(600).GetDecimal("PriceUnitInclVATExternal"));

		// A sub line does not open an editor.
		Cell(page, "Valve", "Amount").Click();
		Assert.Empty(page.FindAll(".dx-grid-cell-editor"));

		// An order without a currency shows its totals with no symbol.
		Insert("Doc", new { ID = 61, IDObjectType = 10003, DocNumber = "OV26-00061", IDState = 0, DocDate = "2026-12-01", IDContactCustomer = 1, IDCurrency = int.MinValue });
		Insert("OrderOutFlow", new { ID = 610, IDDoc = 61, ItemName = "Valve", Amount = 1m, VATRate = 21m, PriceUnitExclVATExternal = 50m, PriceUnitInclVATExternal = 60.5m });
		Assert.Equal("50.00|60.50|0.00", Footer(Order(61)));
	}

	[Fact]
	public void ServiceItemDialogBrowsesTheCatalogueAndAddsTheChosenAmounts()
	{
		var page = Order();
		// The catalogue dialog opens with accept disabled. Choosing the Tyre service group shows
		// it as a heading, with its items and their prices excl. and incl. VAT.
		Open(page, "Add service items");
		dialogs.WaitForElement(".av-view");
		Assert.True(dialogs.Find(".av-accept").HasAttribute("disabled"));
		dialogs.FindAll("a.list-group-item-action").First(a => a.TextContent == "Tyre service").Click();
		Assert.Contains("Tyre service", dialogs.Find("strong").TextContent);
		var balancing = dialogs.FindAll("a.list-group-item").Single(a => a.TextContent.Contains("Wheel balancing"));
		Assert.Contains("100.00 Kč", balancing.TextContent);
		Assert.Contains("121.00 Kč", balancing.TextContent);
		// An item's amount is picked with its numbered buttons; choosing 4 enables accept.
		balancing.QuerySelectorAll("button.dx-editor-button").Single(b => b.TextContent == "4").Click();
		Assert.False(dialogs.Find(".av-accept").HasAttribute("disabled"));

		// The arrow-up button leaves the group, so no heading remains, and the search box then
		// finds Oil change alone. The amount chosen inside the group is kept across this
		// navigation.
		dialogs.Find("button:has(.fa-arrow-up)").Click();
		Assert.Empty(dialogs.FindAll("strong"));
		dialogs.Find("input.form-control").Input("oil");
		var oil = dialogs.FindAll("a.list-group-item").Single();
		Assert.Contains("Oil change", oil.TextContent);
		oil.QuerySelectorAll("button.dx-editor-button").Single(b => b.TextContent == "1").Click();
		dialogs.Find(".av-accept").Click();

		// Accepting adds one line per chosen item, giving 3 + 2 = 5 lines for order 60. The
		// balancing line, code TS-02, takes its amount 4, prices and unit from the catalogue.
		page.WaitForAssertion(() => Assert.Equal(5, Db["OrderOutFlow"].Rows.Count(r => r.GetInt("IDDoc") == 60)));
		var added = Db["OrderOutFlow"].Rows.Single(r => r.GetString("ItemCode") == "TS-02");
		Assert.Equal((4m, 100m, 121m, "pcs"), (added.GetDecimal("Amount"), added.GetDecimal("PriceUnitExclVATExternal"), added.GetDecimal("PriceUnitInclVATExternal"), added.GetString("UnitName")));
		Assert.Contains("Oil change", page.Markup);
	}

	[Fact]
	public void GeneralLinesAreAddedAndTheSelectedLineIsDeleted()
	{
		var page = Order();
		// Delete line stays disabled while no row is selected. Each add command appends one line
		// at once, coded GEN-S and GEN-A in that order.
		Assert.True(Command(page, "Delete line").HasAttribute("disabled"));
		Command(page, "Add general service").Click();
		Command(page, "Add general article").Click();
		Assert.Equal(new[] { "GEN-S", "GEN-A" }, Db["OrderOutFlow"].Rows.Where(r => r.ID > 602).Select(r => r.GetString("ItemCode")));

		Row(page, "Winter tyre").Click();
		Command(page, "Delete line").Click();
		Assert.Null(Db["OrderOutFlow"].Get(601));
		Assert.DoesNotContain("Winter tyre", page.Find(".dx-grid").TextContent);
		Assert.Equal("200.00|242.00|Kč|20.00", Footer(page));
	}

	[Fact]
	public void WorkSourcesGoToTheCurrentLineOrToAllServiceLines()
	{
		// A second service line with no work sources, which shows whether an edit reaches only the
		// current line or all service lines.
		Insert("OrderOutFlow", new { ID = 603, IDDoc = 60, IsService = true, ItemName = "Balancing", ItemCode = "TS-02", Amount = 1m, VATRate = 21m });
		var page = Order();
		Row(page, "Tyre change").Click();
		Open(page, "Work sources");
		dialogs.WaitForElement(".av-view");
		var names = dialogs.FindAll(".av-view tbody tr");
		Assert.True(names[0].QuerySelector("input").HasAttribute("checked"));
		names[2].QuerySelector("input").Change(true);
		dialogs.FindAll("button").Single(b => b.TextContent.Contains("Add current line")).Click();
		page.WaitForAssertion(() => Assert.Equal("Tyre bay 1, Workshop", Cell(page, "Tyre change", "Work sources").TextContent.Trim()));
		Assert.Equal(new[] { 1, 3 }, (int[])Db["OrderOutFlow"].Get(600)["IDWorkSourceList"]);
		Assert.Equal("", Cell(page, "Balancing", "Work sources").TextContent.Trim());

		// An article line can only hand its choice to all service lines; closing changes nothing.
		Row(page, "Winter tyre").Click();
		Open(page, "Work sources");
		dialogs.WaitForElement(".av-view");
		Assert.True(dialogs.FindAll("button").Single(b => b.TextContent.Contains("Add current line")).HasAttribute("disabled"));
		dialogs.FindAll(".av-view tbody tr")[1].QuerySelector("input").Change(true);
		dialogs.FindAll("button").Single(b => b.TextContent.Contains("Add all lines")).Click();
		page.WaitForAssertion(() => Assert.Equal("Tyre bay 2", Cell(page, "Balancing", "Work sources").TextContent.Trim()));
		Assert.Equal("Tyre bay 2", Cell(page, "Tyre change", "Work sources").TextContent.Trim());
		Assert.Equal("", Cell(page, "Winter tyre", "Work sources").TextContent.Trim());

		Open(page, "Work sources");
		dialogs.WaitForElement(".av-view");
		dialogs.FindAll(".av-view tbody tr")[0].QuerySelector("input").Change(true);
		dialogs.FindAll("button").Single(b => b.TextContent.Contains("Cancel")).Click();
		dialogs.WaitForAssertion(() => Assert.Empty(dialogs.FindAll(".av-view")));
		Assert.Equal(new[] { 2 }, (int[])Db["OrderOutFlow"].Get(603)["IDWorkSourceList"]);

		// Opened without a list, the dialog shows its buttons and adds nothing.
		var (empty, _) = ShowView("OrderOutFlowWorkSource", new AvalancheX.ParameterMap { { "TargetList", new[] { "All" } } });
		Assert.True(empty.FindAll("button").Single(b => b.TextContent.Contains("Add all lines")).HasAttribute("disabled"));
	}

	[Fact]
	public void AlternativeDescriptionReplacesNameAndCodeUntilTheOrderIsClosed()
	{
		var page = Order();
		// The first input takes the alternative code and the second the alternative name. The row
		// is then found by ALT-1 and shows the alternative name, while the cell titles keep the
		// original name and code.
		Row(page, "Tyre change").Click();
		Open(page, "Alternative description");
		dialogs.WaitForElement(".av-view");
		var inputs = dialogs.FindAll(".av-view input");
		inputs[0].Change("ALT-1");
		dialogs.FindAll(".av-view input")[1].Change("Seasonal change");
		dialogs.Find(".av-accept").Click();

		page.WaitForAssertion(() => Assert.Equal("Seasonal change", Cell(page, "ALT-1", "Item").TextContent.Trim()));
		Assert.Equal("Tyre change", Cell(page, "ALT-1", "Item").GetAttribute("title"));
		Assert.Equal("TS-01", Cell(page, "ALT-1", "Code").GetAttribute("title"));
		Assert.Equal("Seasonal change", Db["OrderOutFlow"].Get(600).GetString("ItemNameAlt"));

		var doc = Db["Doc"].Get(60);
		// With IDState 1, a freshly rendered page blocks every change: the add and delete commands
		// are disabled, no cell editor opens and the dialog's inputs are read-only.
		doc["IDState"] = 1;
		Db["Doc"].Update(doc);
		var closed = Order();
		Row(closed, "ALT-1").Click();
		Assert.True(Command(closed, "Add general service").HasAttribute("disabled"));
		Assert.True(Command(closed, "Delete line").HasAttribute("disabled"));
		Cell(closed, "ALT-1", "Amount").Click();
		Assert.Empty(closed.FindAll(".dx-grid-cell-editor"));
		Open(closed, "Alternative description");
		dialogs.WaitForElement(".av-view");
		Assert.All(dialogs.FindAll(".av-view input"), i => Assert.True(i.HasAttribute("readonly")));
	}

	[Fact]
	public void SupplierLineShowsItsStoreStateAndIsReceivedInStore()
	{
		var page = Order();
		// Receive in store is rendered only for the supplier line, never for the service line;
		// selecting the winter tyre line shows its store and its state, ACC, as Accepted.
		Row(page, "Tyre change").Click();
		Assert.Empty(page.FindAll(".dx-grid-toolbar button[title='Receive in store']"));
		Row(page, "Winter tyre").Click();
		Assert.Contains("Supplier store", page.Find(".dx-grid-toolbar").TextContent);
		Assert.Contains("Accepted", page.Find(".dx-grid-toolbar").TextContent);

		// Receiving creates one StoreReceipt for amount 4 into store 2 and sets the state code to
		// ST, shown as Received in store; the command is then disabled.
		Command(page, "Receive in store").Click();
		var receipt = Db["StoreReceipt"].Rows.Single();
		Assert.Equal((60, 601, 2, 4m), (receipt.GetInt("IDDoc"), receipt.GetInt("IDOrderOutFlow"), receipt.GetInt("IDStore"), receipt.GetDecimal("Amount")));
		Assert.Equal("ST", Db["OrderOutFlow"].Get(601).GetString("B2CFlowStateCode"));
		Assert.Contains("Received in store", page.Find(".dx-grid-toolbar").TextContent);
		Assert.True(Command(page, "Receive in store").HasAttribute("disabled"));
	}
}
