/*
 * Drives the order page's stored-tyres dialog through its rendered markup and checks both the
 * dialog's grid and the database rows that saving writes. The constructor seeds one open order
 * with a vehicle and two stored rows, a tyre row and a wheel row. It also renders the toolbar
 * outlet and the dialog host, where the page's buttons and dialogs appear. Each test opens the
 * dialog with OpenStoredTyres and works it through the Rows, Cell, Tool and Field helpers. Where a
 * test checks the database, it first accepts the dialog and saves the order from the main toolbar.
 */
using AngleSharp.Dom;
using BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Pages;
using BRATEREX.WebClient.Views.BELSADEX.Areas.Store.Pages;
using Microsoft.AspNetCore.Components.Sections;
using Microsoft.AspNetCore.Components.Web;

namespace BRATEREX.WebClient.Tests.Sale;

public class OrderOutFlowStoreExternalTests : TestBase
{
	/// <summary>
	/// Outlet for the section named MainToolbar; the page renders its toolbar buttons here, so Save
	/// and Stored tyres are found in this component rather than in the page's own markup.
	/// </summary>
	private readonly IRenderedComponent<SectionOutlet> toolbar;
	/// <summary>
	/// Host that renders every dialog the page opens; each dialog appears as an .av-view element
	/// inside it.
	/// </summary>
	private readonly IRenderedComponent<AvalancheX.WasmClient.Components.ViewHost> dialogs;

	public OrderOutFlowStoreExternalTests()
	{
		Insert("Contact", new { ID = 1, IDObjectType = 3, Name = "Jan Novak", City = "Brno", IDPartnerType = 1001, IDRoleList = new[] { 3010 } });
		Insert("Vehicle", new { ID = 10, SPZ = "5T5 5555", IDContactOwner = 1 });
		Insert("Doc", new { ID = 70, IDObjectType = 10003, DocNumber = "OV26-00070", IDState = 0, DocDate = "2026-12-01", IDContactCustomer = 1, IDContactVehicle = 10 });
		Insert("OrderOutFlowStoreExternal", new { ID = 700, IDDoc = 70, IDStoreExternalType = 1, PneuDimension = "195/65 R15", IDSeason = 2, TreadDepth = 7m, IDContactLocation = 2 });
		Insert("OrderOutFlowStoreExternal", new { ID = 701, IDDoc = 70, IDStoreExternalType = 2, PneuDimension = "195/65 R15", IDSeason = 1, DiscTypeCode = "S", IDContactLocation = 2 });
		// Another order keeps three pieces at A02.
		Insert("VehicleWheelStore", new { IDVehicle = 99, IDDoc = 1, AmountFree = 3m, IDContactLocation = 2 });
		toolbar = Render<SectionOutlet>(p => p.Add(o => o.SectionName, "MainToolbar"));
		dialogs = Render<AvalancheX.WasmClient.Components.ViewHost>();
	}

	/// <summary>
	/// Renders the order page for the given document, clicks Stored tyres in the main toolbar and
	/// waits until the dialog's view has rendered before returning.
	/// </summary>
	private IRenderedComponent<OrderOut> OpenStoredTyres(int idDoc = 70)
	{
		var page = Render<OrderOut>(p => p.Add(o => o.IDDoc, idDoc));
		toolbar.Find("button[title='Stored tyres']").Click();
		dialogs.WaitForElement(".av-view");
		return page;
	}

	/// <summary>
	/// The frontmost dialog: the edit form opens on top of the stored-tyres dialog, so the last
	/// .av-view is the one in front.
	/// </summary>
	private IElement Dialog => dialogs.FindAll(".av-view").Last();

	/// <summary>
	/// Body rows of the grid in the open dialogs; the property queries again on each access, so it
	/// always reflects the latest render.
	/// </summary>
	private List<IElement> Rows => dialogs.FindAll(".av-view .dx-grid tbody tr").ToList();

	/// <summary>
	/// Finds the column whose trimmed header text equals the caption and returns that cell of the
	/// given row, so captions must match the headers exactly.
	/// </summary>
	private IElement Cell(int row, string caption)
	{
		var index = dialogs.FindAll(".av-view .dx-grid thead th").ToList().FindIndex(h => h.TextContent.Trim() == caption);
		return Rows[row].Children[index];
	}

	/// <summary>
	/// The click's task is discarded rather than awaited, so a handler that waits for a dialog it
	/// opens to close does not hold up the test.
	/// </summary>
	private void Tool(string title) => _ = dialogs.Find($".av-view .dx-toolbar button[title='{title}']").ClickAsync(new MouseEventArgs());

	/// <summary>
	/// Single throws unless exactly one form item has a label whose text equals the caption,
	/// compared without trimming.
	/// </summary>
	private IElement Field(string caption) => Dialog.QuerySelectorAll(".dx-formlayout-item").Single(i => i.QuerySelector("label")?.TextContent == caption);

	[Fact]
	public void DialogShowsTheStoredRowsAndEditsThemInTheGrid()
	{
		OpenStoredTyres();
		Assert.Equal(2, Rows.Count);
		Assert.Equal("Tyres", Cell(0, "Type").TextContent.Trim());
		Assert.Equal("Wheels", Cell(1, "Type").TextContent.Trim());
		Assert.Equal("Winter", Cell(0, "Season").TextContent.Trim());
		Assert.Equal("Steel", Cell(1, "Disc type").TextContent.Trim());
		Assert.Equal("A02 (5)", Cell(0, "Location").TextContent.Trim());

		// Each cell is clicked first to open its in-grid editor, and only then is its input or
		// select looked up.
		Cell(0, "Tread depth (mm)").Click();
		Cell(0, "Tread depth (mm)").QuerySelector("input").Change("5.5");
		Cell(1, "Season").Click();
		// The select's values are not the stored IDs: choosing value 1 here stores IDSeason 2,
		// which the grid shows as Winter, the same as row 700.
		Cell(1, "Season").QuerySelector("select").Change("1");
		Cell(1, "Location").Click();
		Assert.Equal(new[] { "", "A01", "A02", "B01" }, Cell(1, "Location").QuerySelectorAll("option").Select(o => o.TextContent));
		// Value 3 picks B01; the row then shows B01 (1) and, once saved, stores IDContactLocation
		// 3.
		Cell(1, "Location").QuerySelector("select").Change("3");

		Assert.Equal("5.5", Cell(0, "Tread depth (mm)").TextContent.Trim());
		Assert.Equal(("Winter", "B01 (1)"), (Cell(1, "Season").TextContent.Trim(), Cell(1, "Location").TextContent.Trim()));
		// The dialog is accepted first and the order saved afterwards; the database then holds
		// tread depth 5.5 for row 700 and season 2 with location 3 for row 701.
		dialogs.Find(".av-accept").Click();
		toolbar.Find("button[title='Save']").Click();
		Assert.Equal(5.5m, Db["OrderOutFlowStoreExternal"].Get(700).GetDecimal("TreadDepth"));
		Assert.Equal((2, 3), (Db["OrderOutFlowStoreExternal"].Get(701).GetInt("IDSeason"), Db["OrderOutFlowStoreExternal"].Get(701).GetInt("IDContactLocation")));
	}

	[Fact]
	public void DiscardAndRestoreRunAtOnceOrOfferTheirChoices()
	{
		OpenStoredTyres();
		// With a row selected, Discard removes that row at once and shows no choice list.
		Rows[0].Click();
		Tool("Discard");
		Assert.Single(Rows);
		Assert.Empty(dialogs.FindAll(".discard-choices"));

		// Without a chosen row the discard offers the types; with two discarded rows the restore offers them.
		Tool("Discard");
		// Only the wheel row is left, so picking Wheels empties the grid; both rows are now
		// discarded, which is why Restore then offers two choices.
		dialogs.FindAll(".discard-choices button").Single(b => b.TextContent == "Wheels").Click();
		Assert.Empty(Rows);
		Tool("Restore");
		var choices = dialogs.FindAll(".restore-choices button");
		Assert.Equal(2, choices.Count);
		// Restoring Wheels brings back only the wheel row; the next Restore has a single discarded
		// row left, restores it without offering choices, and the button is then disabled.
		choices.Single(b => b.TextContent.StartsWith("Wheels")).Click();
		Assert.Equal("Wheels", Cell(0, "Type").TextContent.Trim());
		Tool("Restore");
		Assert.Equal(2, Rows.Count);
		Assert.True(dialogs.Find(".av-view .dx-toolbar button[title='Restore']").HasAttribute("disabled"));

		// Discarding the tyre row and saving deletes row 700 from the database while row 701
		// stays.
		Rows.Single(r => r.TextContent.Contains("Tyres")).Click();
		Tool("Discard");
		dialogs.Find(".av-accept").Click();
		toolbar.Find("button[title='Save']").Click();
		Assert.Null(Db["OrderOutFlowStoreExternal"].Get(700));
		Assert.NotNull(Db["OrderOutFlowStoreExternal"].Get(701));
	}

	[Fact]
	public void EditFormBuildsTheDimensionAndAddsTheChosenCount()
	{
		OpenStoredTyres();
		// Tyres opens a second dialog on top of the first, titled Tyres, whose accept button stays
		// disabled until the form is complete.
		Tool("Tyres");
		dialogs.WaitForAssertion(() => Assert.Equal(2, dialogs.FindAll(".av-view").Count));
		Assert.Equal("Tyres", Dialog.QuerySelector(".modal-title").TextContent);
		Assert.True(Dialog.QuerySelector(".av-accept").HasAttribute("disabled"));

		// The quick-list button 16 opens a flyout of widths with their profiles; 185 appears only
		// after the caret-up button extends the list, and picking profile 55 in the 205 row closes
		// the flyout.
		Dialog.QuerySelector("button:has(.fa-snowflake)").Click();
		Dialog.QuerySelectorAll("#ItemPneuDimensionQuickList button").Single(b => b.TextContent.Trim() == "16").Click();
		Assert.DoesNotContain("185", Dialog.QuerySelector(".dx-flyout").TextContent);
		Dialog.QuerySelector(".dx-flyout button:has(.fa-caret-up)").Click();
		var width205 = Dialog.QuerySelectorAll(".dx-flyout .d-flex").First(r => r.Children[0].TextContent == "205");
		Assert.Contains("185", Dialog.QuerySelector(".dx-flyout").TextContent);
		width205.QuerySelectorAll("button").Single(b => b.TextContent.Trim() == "55").Click();
		Assert.Empty(Dialog.QuerySelectorAll(".dx-flyout"));

		// With the LI and SI choices made, the test expects the dimension field to read 205/55 R16
		// 94V, built from the width, profile, rim, load index and speed index.
		Assert.Equal(new[] { "", "91 (615 kg)", "94 (670 kg)" }, Field("LI").QuerySelectorAll("option").Select(o => o.TextContent));
		Field("LI").QuerySelector("select").Change("1");
		Field("SI").QuerySelector("select").Change("1");
		Assert.Equal("205/55 R16 94V", Field("Dimension").QuerySelector("input").GetAttribute("value"));
		Field("Tread depth (mm)").QuerySelector("input").Change("6.5");
		Dialog.QuerySelectorAll("button").Single(b => b.TextContent.Trim() == "Alloy").Click();
		// Typing part of a name filters the brand suggestions to a single entry, which is picked
		// with a mouse-down event.
		Field("Brand and model").QuerySelector("input").Input("alpin");
		Assert.Equal(new[] { "Michelin Alpin 6" }, Field("Brand and model").QuerySelectorAll("li").Select(l => l.TextContent.Trim()));
		Field("Brand and model").QuerySelector("li").MouseDown();
		// A piece count above the limit is cut back: 25 becomes 20.
		Field("Pieces").QuerySelector("input").Change("25");
		Assert.Equal("20", Field("Pieces").QuerySelector("input").GetAttribute("value"));
		Field("Pieces").QuerySelector("input").Change("4");

		Assert.False(Dialog.QuerySelector(".av-accept").HasAttribute("disabled"));
		// Accepting adds one grid row per piece: 4 pieces turn the 2 existing rows into 6. Each
		// new row carries the dimension, brand, tread depth and disc type chosen in the form.
		Dialog.QuerySelector(".av-accept").Click();
		dialogs.WaitForAssertion(() => Assert.Equal(6, Rows.Count));
		var added = Rows.Skip(2).Select(r => r.TextContent).ToList();
		Assert.All(added, r => Assert.Contains("205/55 R16 94V", r));
		Assert.All(added, r => Assert.Contains("Michelin Alpin 6", r));
		Assert.All(added, r => Assert.Contains("6.5", r));
		Assert.All(added, r => Assert.Contains("Alloy", r));
	}

	[Fact]
	public void SavedRowsBecomeTheVehiclesStoredWheelSets()
	{
		// A third stored row, a tyre row with tread depth 6 and the note worn.
		Insert("OrderOutFlowStoreExternal", new { ID = 702, IDDoc = 70, IDStoreExternalType = 1, PneuDimension = "195/65 R15", IDSeason = 2, TreadDepth = 6m, IDContactLocation = 2, PneuDescription = "worn" });
		OpenStoredTyres();
		// After one row is discarded and the order saved, the test expects exactly one
		// VehicleWheelStore row for document 70: vehicle 10 with AmountFree 2, carrying the tread
		// depth and note of row 702.
		Rows[1].Click();
		Tool("Discard");
		dialogs.Find(".av-accept").Click();
		toolbar.Find("button[title='Save']").Click();

		var sets = Db["VehicleWheelStore"].Rows.Where(r => r.GetInt("IDDoc") == 70).ToList();
		var set = Assert.Single(sets);
		Assert.Equal((10, 2m, 6m, "worn"), (set.GetInt("IDVehicle"), set.GetDecimal("AmountFree"), set.GetDecimal("TreadDepth"), set.GetString("PneuDescription")));

		// The wheel-store browser finds that set from the lower-case plate fragment 5t5 and lists
		// the order number and the dimension.
		var browser = Render<VehicleWheelStoreBrowser>();
		browser.FindAll(".dx-editor input")[0].Input("5t5");
		browser.Find("button[type=submit]").Click();
		Assert.Contains("OV26-00070", browser.Find("tbody").TextContent);
		Assert.Contains("195/65 R15", browser.Find("tbody").TextContent);
	}

	[Fact]
	public void ClosedOrderKeepsItsStoredRows()
	{
		// Setting IDState to 1 closes document 70 before the page loads; the dialog then disables
		// Tyres and Discard.
		var doc = Db["Doc"].Get(70);
		doc["IDState"] = 1;
		Db["Doc"].Update(doc);
		OpenStoredTyres();
		Assert.True(dialogs.Find(".av-view .dx-toolbar button[title='Tyres']").HasAttribute("disabled"));
		Assert.True(dialogs.Find(".av-view .dx-toolbar button[title='Discard']").HasAttribute("disabled"));
		Cell(0, "Tyre note").Click();
		// The null-conditional call covers a cell that opens no editor on a closed order; either
		// way the note must stay empty.
		Cell(0, "Tyre note").QuerySelector("input")?.Change("changed");
		Assert.Equal("", Cell(0, "Tyre note").TextContent.Trim());
	}
}
