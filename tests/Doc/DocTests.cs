/*
 * Tests document quick search, the document selector and the order browser over sale orders for
 * two customers. Quick searches report a single hit through ResultFound and several through
 * ResultsFound, as an XML string of IDDoc entries. They may also open the selector view or
 * navigate to the order, and Dialogs renders the ViewHost those selectors need. The browser test
 * checks the default filter, then widens it with the state buttons, the dates and the text.
 */
using BRATEREX.WebClient.Views.BELSADEX.Areas.Doc.Components;
using BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Pages;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace BRATEREX.WebClient.Tests.Doc;

public class DocTests : TestBase
{
	/// <summary>
	/// Today's date as yyyy-MM-dd, the form in which the seed rows take their dates.
	/// </summary>
	private static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");

	public DocTests()
	{
		Insert("Contact", new { ID = 1, IDObjectType = 3, Name = "Jan Novak" });
		Insert("Contact", new { ID = 2, IDObjectType = 1, Name = "Auto Trans" });
		Insert("Vehicle", new { ID = 10, SPZ = "5T5 5555", IDContactOwner = 1, DriverName = "Jan" });
		// IDState 0, 1 and -1 show below as Open, Closed and Deleted. Only order 82 has planned
		// work, from 09:30 to 10:30 today, and order 83 is five months old.
		Insert("Doc", new { ID = 80, IDObjectType = 10003, DocNumber = "OV26-00080", IDState = 0, DocDate = Today, IDContactCustomer = 1, IDContactVehicle = 10, WorkFlag = 5, KMState = 1200, PriceTotalInclVAT = 484m });
		Insert("Doc", new { ID = 81, IDObjectType = 10003, DocNumber = "OV26-00081", IDState = 1, DocDate = Today, IDContactCustomer = 2, IDWebShop = 1 });
		Insert("Doc", new { ID = 82, IDObjectType = 10003, DocNumber = "OV26-00082", IDState = 0, DocDate = Today, IDContactCustomer = 2, IDWebShop = 2 });
		Insert("Doc", new { ID = 83, IDObjectType = 10003, DocNumber = "OV26-00083", IDState = -1, DocDate = DateTime.Today.AddMonths(-5).ToString("yyyy-MM-dd"), IDContactCustomer = 2 });
		Insert("WorkPlan", new { IDDoc = 82, IDWorkSource = 1, DateTimeFrom = $"{Today}T09:30:00", DateTimeTill = $"{Today}T10:30:00" });
	}

	/// <summary>
	/// Selectors opened by the components need a rendered ViewHost to appear in.
	/// </summary>
	private IRenderedComponent<AvalancheX.WasmClient.Components.ViewHost> Dialogs() => Render<AvalancheX.WasmClient.Components.ViewHost>();

	[Fact]
	public void QuickSearchOpensTheOnlyHitOrOffersSeveralInTheSelector()
	{
		var dialogs = Dialogs();
		(int IDDoc, int IDDocType, DateTime WorkPlanDate) found = default;
		string foundMany = null;
		var search = Render<DocQuickSearch>(p => p.Add(s => s.ResultFound, r => found = r).Add(s => s.ResultsFound, ids => foundMany = ids));
		search.Find("input.form-control").Input("5t5");
		// "5t5" matches only order 80's vehicle plate, so ResultFound fires and the component
		// navigates to that order.
		search.Find("form").Submit();
		Assert.Equal((80, 10003), (found.IDDoc, found.IDDocType));
		Assert.EndsWith("/sale/orderout/80", Services.GetRequiredService<NavigationManager>().Uri);

		search.Find("input.form-control").Input("trans");
		// Unawaited: the search waits for the selector view it opens for the three "Auto Trans"
		// orders.
		_ = search.Find("button.dx-editor-button:has(.fa-magnifying-glass)").ClickAsync(new());
		dialogs.WaitForElement(".av-view");
		Assert.Contains("IDDoc=\"81\"", foundMany);
		Assert.Contains("IDDoc=\"83\"", foundMany);
		dialogs.FindAll(".av-view tbody tr").Single(r => r.TextContent.Contains("OV26-00082")).Click();
		dialogs.Find(".av-accept").Click();
		search.WaitForAssertion(() => Assert.Equal(82, found.IDDoc));
		// Choosing order 82 also returns its planned start: today plus 9.5 hours, which is 09:30.
		Assert.Equal(DateTime.Today.AddHours(9.5), found.WorkPlanDate);
		Assert.EndsWith("/sale/orderout/82", Services.GetRequiredService<NavigationManager>().Uri);
	}

	[Fact]
	public void QuickSearchKeepsToItsTypesStatesAndPlannedWork()
	{
		// Order 90 has another object type, so the type limit below excludes it.
		Insert("Doc", new { ID = 90, IDObjectType = 1, DocNumber = "OV26-00090", IDState = 0, IDContactCustomer = 2 });
		var dialogs = Dialogs();
		var found = new List<int>();
		string foundMany = null;
		// Limited to type 10003 and state 0, "trans" leaves only order 82, so it is a single hit
		// and ResultsFound is never called.
		var search = Render<DocQuickSearch>(p => p.Add(s => s.IDObjectTypeList, new[] { 10003 }).Add(s => s.IDStateList, new[] { 0 }).Add(s => s.ShouldOpenView, false)
			.Add(s => s.ResultFound, r => found.Add(r.IDDoc)).Add(s => s.ResultsFound, ids => foundMany = ids));
		search.Find("input.form-control").Input("trans");
		search.Find("form").Submit();
		Assert.Equal(new[] { 82 }, found);
		Assert.Null(foundMany);

		// Only order 82 has a work plan, so "OV26" yields it alone even though every order number
		// matches.
		var planned = Render<DocQuickSearch>(p => p.Add(s => s.HasWorkPlan, true).Add(s => s.IsInFilteringMode, true).Add(s => s.ShouldOpenView, false)
			.Add(s => s.ResultFound, r => found.Add(r.IDDoc)).Add(s => s.ResultsFound, ids => foundMany = ids));
		planned.Find("input.form-control").Input("OV26");
		planned.Find("form").Submit();
		Assert.Equal(new[] { 82, 82 }, found);

		// Without limits, order 90 is included, and filtering mode reports the hits without
		// opening a selector.
		var filtering = Render<DocQuickSearch>(p => p.Add(s => s.IsInFilteringMode, true).Add(s => s.ResultsFound, ids => foundMany = ids));
		filtering.Find("input.form-control").Input("trans");
		filtering.Find("form").Submit();
		Assert.Contains("IDDoc=\"90\"", foundMany);
		Assert.Empty(dialogs.FindAll(".av-view"));
	}

	[Fact]
	public void SelectorListsTheDocumentsAndReturnsTheChosenOrTheOnlyFilteredOne()
	{
		// The rows follow the XML order: 81, then 80.
		var (dialogs, result) = ShowView("DocInfo", new AvalancheX.ParameterMap { { "DocIDs", "<Docs><Doc IDDoc=\"81\" /><Doc IDDoc=\"80\" /></Docs>" } });
		var rows = dialogs.FindAll(".av-view tbody tr");
		Assert.Equal(2, rows.Count);
		Assert.Contains("Closed", rows[0].TextContent);
		Assert.Contains("Open", rows[1].TextContent);
		Assert.NotNull(rows[0].QuerySelector(".fa-file-invoice"));
		dialogs.Find(".av-view th:first-child .dx-grid-filter-button").Click();
		Assert.Contains("Sale order", dialogs.Find(".dx-grid-filter-menu").TextContent);
		// Accept is disabled until a row is chosen; the task completes on Accept, so Result can be
		// read without awaiting.
		Assert.True(dialogs.Find(".av-accept").HasAttribute("disabled"));
		dialogs.FindAll(".av-view tbody tr")[1].Click();
		dialogs.Find(".av-accept").Click();
		Assert.Equal(80, ((VECTONX.Library.BELSADEX.Doc.DocInfo)result.Result).IDDoc);

		(dialogs, result) = ShowView("DocInfo", new AvalancheX.ParameterMap { { "DocIDs", "<Docs><Doc IDDoc=\"81\" /><Doc IDDoc=\"82\" /></Docs>" } });
		dialogs.Find(".av-view input.form-control").Input("trans");
		dialogs.Find(".av-view form").Submit();
		// A search inside the selector is not confined to DocIDs: "trans" shows all three orders
		// of Auto Trans.
		Assert.Equal(3, dialogs.FindAll(".av-view tbody tr").Count);
		dialogs.Find(".av-view input.form-control").Input("00081");
		dialogs.Find(".av-view form").Submit();
		// "00081" hits one order, and the view closes with it.
		Assert.Equal(81, ((VECTONX.Library.BELSADEX.Doc.DocInfo)result.Result).IDDoc);
	}

	[Fact]
	public void OrderBrowserListsRecentOpenOrdersAndFiltersThem()
	{
		var page = Render<OrderOutBrowser>();
		List<string> Numbers() => page.FindAll("tbody tr").Select(r => r.Children[0].TextContent.Trim()).ToList();
		// Sorted by the planned work: the order without one comes first.
		Assert.Equal(new[] { "OV26-00080", "OV26-00082" }, Numbers());
		var row = page.FindAll("tbody tr")[0];
		// Order 80 links to its page by a relative path, WorkFlag 5 sets the cell's class, and
		// KMState 1200 is shown with a thousands separator.
		Assert.Equal("sale/orderout/80", row.QuerySelector("a").GetAttribute("href"));
		Assert.NotNull(row.QuerySelector(".fa-pen"));
		Assert.NotNull(row.QuerySelector("td.workflag-OrderOutWorkReady"));
		Assert.Contains("5T5 5555", row.TextContent);
		Assert.Contains("1,200", row.TextContent);
		// Order 82 comes from web shop 2 and shows its logo.
		Assert.NotNull(page.FindAll("tbody tr")[1].QuerySelector("img.webshop-logo"));

		// The check button adds closed orders, so order 81 joins the list with its web shop's
		// name.
		page.FindAll("button.dx-editor-button").Single(b => b.QuerySelector(".fa-check") != null).Click();
		page.Find("button[type=submit]").Click();
		Assert.Equal(3, Numbers().Count);
		var closed = page.FindAll("tbody tr").Single(r => r.TextContent.Contains("00081"));
		Assert.NotNull(closed.QuerySelector(".fa-check"));
		Assert.Contains("Tyres Online", closed.TextContent);

		// The cross button adds deleted orders, moving the start date back a year takes in order
		// 83, and the text "trans" drops order 80.
		page.FindAll("button.dx-editor-button").Single(b => b.QuerySelector(".fa-xmark") != null).Click();
		page.FindAll("input[type=date]")[0].Change(DateTime.Today.AddYears(-1).ToString("yyyy-MM-dd"));
		page.Find(".dx-formlayout-item input.form-control").Change("trans");
		page.Find("button[type=submit]").Click();
		// Order() keeps the check independent of the display sort.
		Assert.Equal(new[] { "OV26-00081", "OV26-00082", "OV26-00083" }, Numbers().Order());

		page.Find("th:nth-child(2) .dx-grid-filter-button").Click();
		Assert.Equal(new[] { "Closed", "Deleted", "Open" }, page.FindAll(".dx-grid-filter-menu label").Select(l => l.TextContent.Trim()).Order());
	}
}
