/*
 * Drives the vehicle quick search, info page, selector views and editors over one owner, three
 * vehicles and one service document for vehicle 10. Tests type into the plate box and press Search
 * or the editor button. Selector views are opened with ShowView and awaited for the vehicle
 * returned on Accept, quick searches report through callbacks captured in locals, and saved
 * results are read back from Db.
 */
using AngleSharp.Dom;
using BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Components;
using BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Pages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Vehicles = VECTONX.Library.GPD.Contact;

namespace BRATEREX.WebClient.Tests.Contact;

public class VehicleTests : TestBase
{
	public VehicleTests()
	{
		Insert("Contact", new { ID = 1, IDObjectType = 3, Name = "Jan Novak" });
		// Vehicles 10 and 11 share the plate prefix "1AB", so a search for it yields two hits,
		// while 12 is the only "7XY" plate. Doc 100, with its flow and wheel store, gives vehicle
		// 10 a history and a stored tyre set.
		Insert("Vehicle", new { ID = 10, SPZ = "1AB 2345", VIN = "TMBJJ7NE8J0123456", IDVehicleKind = 1, IDVehicleBrand = 1, IDContactOwner = 1, DriverName = "Petra", KMState = 1000 });
		Insert("Vehicle", new { ID = 11, SPZ = "1AB 9999", IDContactOwner = 1 });
		Insert("Vehicle", new { ID = 12, SPZ = "7XY 0001" });
		Insert("Doc", new { ID = 100, DocNumber = "ZK-1", IDContactVehicle = 10, DocNote = "winter", NoteInternal = "call", KMState = 900 });
		Insert("OrderOutFlow", new { IDDoc = 100, ItemName = "Tyre change", Amount = 4m });
		Insert("VehicleWheelStore", new { IDVehicle = 10, IDDoc = 100, AmountFree = 4m, PneuDimension = "205/55 R16" });
	}

	private static IElement Item(IRenderedComponent<IComponent> cut, string caption) =>
		cut.FindAll(".dx-formlayout-item").First(i => i.QuerySelector("label")?.TextContent == caption);

	/// <summary>
	/// Single fails the test if more than one button reads Search.
	/// </summary>
	private static IElement SearchButton(IRenderedComponent<IComponent> cut) => cut.FindAll("button").Single(b => b.TextContent.Trim() == "Search");

	[Fact]
	public async Task InfoPageSearchesByPlateAndShowsTheSelectedVehicle()
	{
		var page = Render<PartnerVehicleInfoPage>();
		page.Find(".dx-editor input").Input("1ab");
		SearchButton(page).Click();

		var rows = page.FindAll(".dx-grid tbody tr");
		// Both "1AB" plates match; the first row shows the kind text for IDVehicleKind 1.
		Assert.Equal(2, rows.Count);
		Assert.Contains("Passenger car", rows[0].TextContent);
		rows[0].Click();

		// Selecting a row loads the detail form asynchronously; its first input holds the plate.
		page.WaitForAssertion(() => Assert.Equal("1AB 2345", page.Find(".dx-formlayout-item input").GetAttribute("value")));
		Assert.Contains(page.FindAll("tbody tr"), r => r.TextContent.Contains("205/55 R16"));
		// Tab 1 is the history, grouped by document, with a link to the order and the document's
		// note, internal note and km.
		page.FindAll(".dx-tabs button")[1].Click();
		var group = page.Find(".dx-grid-group-row");
		Assert.Equal("/sale/orderout/100", group.QuerySelector("a").GetAttribute("href"));
		Assert.Contains("; Note: winter; Internal note: call; Km: 900", group.TextContent);
		// Tab 2 lists the vehicle's properties, where brand 1 shows as SKODA.
		page.FindAll(".dx-tabs button")[2].Click();
		page.WaitForAssertion(() => Assert.Contains(page.FindAll("tbody tr"), r => r.TextContent.Contains("Make") && r.TextContent.Contains("SKODA")));

		// Clearing the selection removes the property rows.
		await ClearSelection(page);
		Assert.DoesNotContain(page.FindAll("tbody tr"), r => r.TextContent.Contains("Make"));
	}

	[Fact]
	public void HistoryShowsTheTotalOfALineThatTheOrderSaved()
	{
		var order = VECTONX.Library.BELSADEX.Sale.OrderOut.New();
		order.SetCustomer(1);
		order.SetVehicle(11);
		order.AddFlow(new VECTONX.Library.Sale.OrderOutFlow { ItemName = "Balancing", Amount = 2m, PriceUnitExclVATExternal = 100m });
		// The order is built and saved through the library, so the history must show the line
		// total computed on save: 2 × 100 = 200.00.
		order.SaveAsync().Wait();

		var page = Render<PartnerVehicleInfoPage>();
		// Typed in lower case and without the space, the text still finds plate "1AB 9999".
		page.Find(".dx-editor input").Input("1ab9999");
		SearchButton(page).Click();
		page.FindAll(".dx-grid tbody tr")[0].Click();
		page.FindAll(".dx-tabs button")[1].Click();
		page.WaitForAssertion(() => Assert.Contains("200.00", page.FindAll("tbody tr").Single(r => r.TextContent.Contains("Balancing")).TextContent));
	}

	[Fact]
	public async Task InfoPageAsSelectorReturnsTheSelectedRow()
	{
		var (host, result) = ShowView("PartnerVehicleInfoPage", new() { { "IDContactList", new[] { 10, 11 } } });
		// Accept stays disabled until a row is selected; row 1 is vehicle 11.
		Assert.True(host.Find(".av-accept").HasAttribute("disabled"));
		host.FindAll(".dx-grid tbody tr")[1].Click();
		host.Find(".av-accept").Click();

		Assert.Equal(11, Assert.IsType<Vehicles.PartnerVehicleInfo>(await result).IDContact);
	}

	[Fact]
	public void QuickSearchReportsOneHitSeveralHitsOrNone()
	{
		(int IDContact, string SPZ, int IDContactOwner, int IDContactTypeOwner, string OwnerName) found = default;
		int[] several = null;
		bool none = false;
		var cut = Render<PartnerVehicleQuickSearch>(p => p
			.Add(c => c.IsInFilteringMode, true)
			.Add(c => c.ClearTextIfNoResultFound, true)
			.Add(c => c.ResultFound, v => found = v)
			.Add(c => c.ResultsFound, ids => several = ids)
			.Add(c => c.ResultNotFound, () => none = true)
			.Add(c => c.Buttons, b => b.AddMarkupContent(0, "<button class=\"caller\"></button>")));
		var box = () => cut.Find("input");
		var search = () => cut.Find("button.dx-editor-button").Click();

		box().Input("1ab 2345");
		// The box upper-cases the typed plate.
		Assert.Equal("1AB 2345", box().GetAttribute("value"));
		search();
		// A single hit fills all five values; owner 1's IDObjectType 3 and name come along with
		// the vehicle.
		Assert.Equal((10, "1AB 2345", 1, 3, "Jan Novak"), found);

		box().Input("1ab");
		search();
		// Two plates start with "1AB", so ResultsFound receives both IDs.
		Assert.Equal(new[] { 10, 11 }, several);

		box().Input("nothing");
		search();
		Assert.True(none);
		// "nothing" matches no plate, and the box is emptied because ClearTextIfNoResultFound is
		// set.
		Assert.Equal(string.Empty, box().GetAttribute("value"));
		Assert.NotNull(cut.Find(".input-group button.caller"));
	}

	[Fact]
	public void QuickSearchOutsideFilteringModeTakesTheSelectorsChoice()
	{
		int idContact = int.MinValue;
		var host = Render<AvalancheX.WasmClient.Components.ViewHost>();
		// SelectorViewCode names the view that opens when a search outside filtering mode has
		// several hits.
		var cut = Render<PartnerVehicleQuickSearch>(p => p
			.Add(c => c.SelectorViewCode, "PartnerVehicleInfoPage")
			.Add(c => c.IDContactChanged, id => idContact = id));
		cut.Find("input").Input("1ab");
		// Unawaited, as the handler only finishes after the selector is accepted.
		_ = cut.Find("button.dx-editor-button").ClickAsync(new MouseEventArgs());

		host.WaitForElement(".av-view");
		host.FindAll(".av-view .dx-grid tbody tr")[1].Click();
		host.Find(".av-accept").Click();
		cut.WaitForAssertion(() => Assert.Equal(11, idContact));
	}

	[Fact]
	public void RemoveButtonClearsTheChosenVehicle()
	{
		int idContact = int.MinValue;
		var cut = Render<PartnerVehicleQuickSearch>(p => p
			.Add(c => c.AllowRemoveContact, true)
			.Add(c => c.IDContactChanged, id => idContact = id));
		cut.Find("input").Input("7xy");
		// "7xy" has one hit, which is reported straight through IDContactChanged without a
		// selector.
		cut.FindAll("button.dx-editor-button")[0].Click();
		Assert.Equal(12, idContact);

		// The second editor button removes the choice: it reports int.MinValue and clears the
		// text.
		cut.FindAll("button.dx-editor-button")[1].Click();
		Assert.Equal(int.MinValue, idContact);
		Assert.Equal(string.Empty, cut.Find("input").GetAttribute("value"));

		// A vehicle the parent binds at the start is the chosen one too.
		idContact = 12;
		var bound = Render<PartnerVehicleQuickSearch>(p => p
			.Add(c => c.AllowRemoveContact, true)
			.Add(c => c.IDContact, 12)
			.Add(c => c.SPZ, "7XY 0001")
			.Add(c => c.IDContactChanged, id => idContact = id));
		bound.FindAll("button.dx-editor-button")[1].Click();
		Assert.Equal(int.MinValue, idContact);
	}

	[Fact]
	public async Task EditorSavesANewVehicleWithItsOwnerAndReturnsIt()
	{
		// Every ID is int.MinValue, so the editor starts on a new vehicle with no owner.
		var (host, result) = ShowView("PartnerVehicleEdit", new()
		{
			{ "IDContact", int.MinValue }, { "IDContactOwner", int.MinValue }, { "IDContactTypeOwner", int.MinValue },
			{ "IDPartnerOwner", int.MinValue }, { "IDPartnerType", int.MinValue }, { "OwnerName", "" }, { "SPZ", "" },
		});
		var accept = () => host.Find(".av-accept");
		Item(host, "Licence plate").QuerySelector("input").Change("");
		// An empty plate keeps Accept disabled.
		Assert.True(accept().HasAttribute("disabled"));

		Item(host, "Licence plate").QuerySelector("input").Change("9z9 9999");
		// The brand list's first option is brand 1, whose series list includes Octavia.
		Item(host, "Brand").QuerySelector("select").Change("0");
		Assert.Contains(Item(host, "Series").QuerySelectorAll("option"), o => o.TextContent == "Octavia");
		// The owner combobox lists matches after focus and input; MouseDown on the first entry
		// picks Jan Novak, contact 1.
		Item(host, "Owner").QuerySelector("input").Focus();
		Item(host, "Owner").QuerySelector("input").Input("nov");
		host.Find(".dx-combobox-list li").MouseDown();
		host.Find("textarea").Input("a\nb");
		Assert.False(accept().HasAttribute("disabled"));
		accept().Click();

		var saved = Assert.IsType<Vehicles.PartnerVehicleEdit>(await result);
		var row = Db["Vehicle"].Get(saved.IDContact);
		// The plate is stored upper-cased, and the note's newline is stored as CRLF.
		Assert.Equal("9Z9 9999", row.GetString("SPZ"));
		Assert.Equal(1, row.GetInt("IDVehicleBrand"));
		Assert.Equal(1, row.GetInt("IDContactOwner"));
		Assert.Equal("a\r\nb", row.GetString("Note"));
	}

	[Fact]
	public async Task SelectorClosesAtOnceWithASingleHitAndOtherwiseReturnsTheSelectedRow()
	{
		// Inside the selector, "7xy" leaves only vehicle 12, so the view closes with it without
		// Accept.
		var (host, single) = ShowView("PartnerVehicleInfo", new() { { "IDContactList", new[] { 10, 11, 12 } } });
		host.Find(".av-view .dx-editor input").Input("7xy");
		host.Find(".av-view button.dx-editor-button").Click();
		Assert.Equal(12, Assert.IsType<Vehicles.PartnerVehicleInfo>(await single).IDContact);

		var (host2, chosen) = ShowView("PartnerVehicleInfo", new() { { "IDContactList", new[] { 10, 11 } } });
		host2.FindAll(".av-view .dx-grid tbody tr")[0].Click();
		// A cleared selection disables Accept again until a row is chosen.
		await ClearSelection(host2);
		Assert.True(host2.Find(".av-accept").HasAttribute("disabled"));
		host2.FindAll(".av-view .dx-grid tbody tr")[0].Click();
		host2.Find(".av-accept").Click();
		Assert.Equal(10, Assert.IsType<Vehicles.PartnerVehicleInfo>(await chosen).IDContact);
	}

	[Fact]
	public void WorkplaceEditorChoosesWorkTypesAndKeepsNumbersAboveZero()
	{
		var workPlace = Vehicles.VehicleWorkPlaceEdit.New();
		var cut = Render<BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Components.VehicleWorkPlaceEdit>(p => p.Add(c => c.VehicleWorkPlaceEdit, workPlace));

		Item(cut, "Name").QuerySelector("input").Change("Bay 1");
		// A negative lead time is stored as 0.
		Item(cut, "Booking lead time (days)").QuerySelector("input").Change("-3");
		var workTypes = Item(cut, "Work types");
		workTypes.QuerySelector("button").Click();
		// Looked up again after the click, since the listbox only exists in the render that
		// followed it. Ticking the second and third entries gives IDs 1 and 2, and the box shows
		// their names joined by ", ".
		Item(cut, "Work types").QuerySelectorAll(".dx-listbox input")[1].Change(true);
		Item(cut, "Work types").QuerySelectorAll(".dx-listbox input")[2].Change(true);

		Assert.Equal("Bay 1", workPlace.Name);
		Assert.Equal(0, workPlace.ReservationWorkDaysDelay);
		Assert.Equal(new[] { 1, 2 }, workPlace.IDWorkTypeList);
		Assert.Equal("Tyre change, Tyre repair", Item(cut, "Work types").QuerySelector("input").GetAttribute("value"));
	}
}
