/*
 * Drives the work-plan scheduler page through its rendered markup against a seeded database. The
 * constructor stubs the page's document-visibility interop calls and inserts contacts, a vehicle,
 * two orders and three plans. It also renders the toolbar section outlet and the dialog host once,
 * so each test can type into the toolbar search and read the page's messages. Plans are located by
 * slot selectors built from a start time and a work-source number, and stored results are read
 * back from the Db tables. The tests cover the shown range, search, failed refreshes, week start,
 * creating, moving, relabelling and deleting plans, and planning from an order.
 */
using System.Globalization;
using BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Pages;
using Microsoft.AspNetCore.Components.Sections;
using Microsoft.AspNetCore.Components.Web;

namespace BRATEREX.WebClient.Tests.Sale;

public class WorkPlanTests : TestBase
{
	/// <summary>
	/// Plan times, document dates and slot selectors are all built as offsets from this one value,
	/// so they agree with each other.
	/// </summary>
	private static readonly DateTime Today = DateTime.Today;
	/// <summary>
	/// The page renders its search box into the "MainToolbar" section, so the test has to render
	/// this outlet to find and submit that form.
	/// </summary>
	private readonly IRenderedComponent<SectionOutlet> toolbar;
	/// <summary>
	/// Rendered so that messages the page shows, such as the no-vehicle warning, have a host in
	/// which the test can find them.
	/// </summary>
	private readonly IRenderedComponent<AvalancheX.WasmClient.Components.ViewHost> dialogs;

	public WorkPlanTests()
	{
		// The page subscribes to visibility changes when it renders; these stubs accept any
		// arguments, so rendering never stops on an unplanned JS call.
		JSInterop.Setup<int>("tyreservice.subscribeDocumentVisibilityChange", _ => true).SetResult(1);
		JSInterop.SetupVoid("tyreservice.unsubscribeDocumentVisibilityChange", _ => true);
		Insert("Contact", new { ID = 1, IDObjectType = 3, Name = "Jan Novak", IDPartnerType = 1001, IDRoleList = new[] { 3010 } });
		Insert("Contact", new { ID = 2, IDObjectType = 1, Name = "Auto Trans", IDPartnerType = 1001, IDRoleList = new[] { 3010 } });
		Insert("Vehicle", new { ID = 10, SPZ = "5T5 5555", IDContactOwner = 1, DriverName = "Petra", DriverPhone = "777" });
		// Order 90 is open (IDState 0) and its work flag and note later show in its plan's
		// tooltip; order 91 has IDState 1, which the move test treats as closed.
		Insert("Doc", new { ID = 90, IDObjectType = 10003, DocNumber = "OV26-00090", IDState = 0, DocDate = Today.ToString("yyyy-MM-dd"), IDContactCustomer = 2, WorkFlag = 5, DocNote = "brakes" });
		Insert("Doc", new { ID = 91, IDObjectType = 10003, DocNumber = "OV26-00091", IDState = 1, DocDate = Today.ToString("yyyy-MM-dd"), IDContactCustomer = 2 });
		// Gives order 90 a work item, which the last test loads through OrderOut and hands to the
		// page.
		Insert("FlowWork", new { IDDoc = 90, IDWorkSource = 1, IDWorkType = 1 });
		Plan(700, 90, source: 2, from: Today.AddHours(9), label: 5);
		Plan(701, 91, source: 3, from: Today.AddHours(11));
		// Plan 702 has no document and starts three days ahead with a plate, so it only appears
		// once the week view is chosen.
		Plan(702, int.MinValue, source: 1, from: Today.AddDays(3).AddHours(8), spz: "1AB 2345");
		toolbar = Render<SectionOutlet>(p => p.Add(o => o.SectionName, "MainToolbar"));
		dialogs = Render<AvalancheX.WasmClient.Components.ViewHost>();
	}

	/// <summary>
	/// Every plan lasts exactly one hour; the label defaults to -1, and the customer name depends
	/// on whether a plate was given.
	/// </summary>
	private static void Plan(int id, int doc, int source, DateTime from, int label = -1, string spz = null) =>
		Insert("WorkPlan", new { ID = id, IDDoc = doc, IDWorkSource = source, IDWorkType = 1, DateTimeFrom = from, DateTimeTill = from.AddHours(1), LabelID = label, SPZ = spz, CustomerName = spz == null ? "Auto Trans" : "Jan Novak" });

	/// <summary>
	/// Example: Slot(Today.AddHours(9), 2) matches the cell whose data-start is today's yyyy-MM-dd
	/// followed by T09:00 and whose data-resource is '2'.
	/// </summary>
	private static string Slot(DateTime start, int resource) => $".dx-scheduler-slot[data-start='{start:yyyy-MM-ddTHH:mm}'][data-resource='{resource}']";

	/// <summary>
	/// The slot's parent is the column element that holds the appointments shown in that work
	/// source at that time.
	/// </summary>
	private static AngleSharp.Dom.IElement Column(IRenderedComponent<WorkPlan> page, DateTime start, int resource) => page.Find(Slot(start, resource)).ParentElement;

	[Fact]
	public void PlansOfTheShownRangeStandInTheirWorkSourcesAndTheSearchSelectsAFoundOne()
	{
		var page = Render<WorkPlan>();
		Assert.Equal(new[] { "Tyre bay 1", "Tyre bay 2", "Workshop" }, page.FindAll(".dx-scheduler-resource").Select(r => r.TextContent.Trim()));
		Assert.Contains("Auto Trans", Column(page, Today.AddHours(9), 2).QuerySelector(".dx-apt").TextContent);
		Assert.NotNull(Column(page, Today.AddHours(9), 2).QuerySelector(".label-OrderOutWorkReady"));
		// The first view does not reach three days ahead, so plan 702 is not rendered yet.
		Assert.Empty(page.FindAll(".dx-apt[data-id='702']"));

		page.Find("[data-view=Week]").Click();
		page.WaitForAssertion(() => Assert.Single(page.FindAll(".dx-apt[data-id='702']")));

		page.Find("[data-view=Day]").Click();
		// A fragment of the document number is enough: "00090" must select plan 700 of order
		// OV26-00090.
		toolbar.Find("input.form-control").Input("00090");
		toolbar.Find("form").Submit();
		page.WaitForAssertion(() => Assert.Equal("700", page.Find(".dx-apt-selected").GetAttribute("data-id")));
	}

	[Fact]
	public async Task ARefreshThatFailsOnceTheBrowserHasGoneIsNotThrown()
	{
		// The hidden-check fails the way it would once the browser is gone.
		JSInterop.Setup<bool>("tyreservice.isDocumentHidden").SetException(new TaskCanceledException());
		var page = Render<WorkPlan>();
		// xunit fails the test when an async void method it calls throws.
		page.Instance.Document_VisibilityChanged();
		// The failed refresh leaves the plans already shown in place.
		Assert.Single(page.FindAll(".dx-apt[data-id='700']"));
		// A tick (on a thread of its own, as the timer's) whose check fails starts the timer again.
		var timer = await Task.Run(() => Tick(page.Instance));
		// The timer restarts on another thread, so the check waits for it.
		page.WaitForAssertion(() => Assert.True(timer.Enabled));
	}

	[Fact]
	public void WeekThatStartsOnMondayShowsThePlansOfItsSunday()
	{
		// Saved so the finally block can restore it; otherwise later tests on this thread would
		// see Monday-first weeks.
		var culture = CultureInfo.CurrentUICulture;
		var monday = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		monday.DateTimeFormat.FirstDayOfWeek = DayOfWeek.Monday;
		CultureInfo.CurrentUICulture = monday;
		try
		{
			// Example: on a Wednesday (3) this adds 18 days and reaches a Sunday; on a Sunday (0)
			// it adds 21. With Monday-first weeks that Sunday is the last day of its week.
			var sunday = Today.AddDays(21 - (int)Today.DayOfWeek);
			Insert("Doc", new { ID = 92, IDObjectType = 10003, DocNumber = "OV26-00092", IDState = 0, DocDate = Today.ToString("yyyy-MM-dd"), IDContactCustomer = 2 });
			Plan(703, 92, source: 1, from: sunday.AddHours(10));
			var page = Render<WorkPlan>();
			page.Find("[data-view=Week]").Click();
			toolbar.Find("input.form-control").Input("00092");
			toolbar.Find("form").Submit();
			// The selection proves that the week holding that Sunday was searched and shown.
			page.WaitForAssertion(() => Assert.Equal("703", page.Find(".dx-apt-selected").GetAttribute("data-id")));
		}
		finally
		{
			CultureInfo.CurrentUICulture = culture;
		}
	}

	[Fact]
	public void NewPlanTakesTheVehicleItsOwnerAndDriverAndIsStored()
	{
		var page = Render<WorkPlan>();
		// Double-clicking an empty slot of source 1 at 10:00 opens the new-plan form.
		page.Find(Slot(Today.AddHours(10), 1)).DoubleClick();
		var form = page.Find(".dx-scheduler-form");
		Assert.Equal("Tyre bay 1", form.QuerySelector(".popup-text-header").TextContent);
		Assert.Equal(new[] { "", "Tyre change", "Tyre repair" }, form.QuerySelectorAll("select option").Select(o => o.TextContent.Trim()));
		form.QuerySelector("select").Change("1");
		// A lowercase partial plate finds vehicle 10; MouseDown picks the suggestion.
		page.Find(".spz-edit-box input").Input("5t5");
		page.Find(".spz-edit-box li").MouseDown();
		// The second form input is the customer, filled in from the vehicle's owner.
		page.WaitForAssertion(() => Assert.Equal("Jan Novak", page.FindAll(".dx-scheduler-form input").Select(i => i.GetAttribute("value")).ElementAt(1)));
		Assert.Contains("Petra", page.Find(".dx-scheduler-form").InnerHtml);
		page.Find(".dx-scheduler-form textarea").Input("winter tyres");
		page.Find(".dx-scheduler-save").Click();

		// Seeded plans use IDs 700 to 702, so any higher ID is the newly saved plan.
		page.WaitForState(() => Db["WorkPlan"].Rows.Any(r => r.ID > 702));
		var row = Db["WorkPlan"].Rows.Single(r => r.ID > 702);
		// The plate is stored as written on the vehicle, and owner contact 1 becomes the customer.
		Assert.Equal(("5T5 5555", 10, 1, 1, 1), (row.GetString("SPZ"), row.GetInt("IDContactVehicle"), row.GetInt("IDContactCustomer"), row.GetInt("IDWorkSource"), row.GetInt("IDWorkType")));
		Assert.Equal((Today.AddHours(10), "winter tyres"), (row.GetDateTime("DateTimeFrom"), row.GetString("DocNote")));
	}

	[Fact]
	public void PlansMoveRelabelAndGoAwayUnlessTheirOrderIsClosed()
	{
		var page = Render<WorkPlan>();
		var plan = page.Find(".dx-apt[data-id='700']");
		plan.Click();
		plan.TriggerEvent("ondragstart", new DragEventArgs());
		page.Find(Slot(Today.AddHours(14), 1)).TriggerEvent("ondrop", new DragEventArgs());
		// Dropping on source 1 at 14:00 moves both the source and the start time.
		page.WaitForAssertion(() => Assert.Equal((1, Today.AddHours(14)), (Db["WorkPlan"].Get(700).GetInt("IDWorkSource"), Db["WorkPlan"].Get(700).GetDateTime("DateTimeFrom"))));
		// The one-hour length is kept, so the end becomes 15:00.
		Assert.Equal(Today.AddHours(15), Db["WorkPlan"].Get(700).GetDateTime("DateTimeTill"));

		page.Find(".dx-apt[data-id='700']").Click();
		var tooltip = page.Find(".dx-scheduler-tooltip");
		Assert.Contains("OV26-00090", tooltip.TextContent);
		Assert.Contains("brakes", tooltip.TextContent);
		page.Find(".dx-scheduler-tooltip .dx-combobox button").Click();
		page.FindAll(".dx-scheduler-tooltip li").Single(l => l.TextContent.Contains("Finished")).MouseDown();
		// Choosing "Finished" writes 10 both to the plan's label and to order 90's WorkFlag.
		page.WaitForAssertion(() => Assert.Equal(10, Db["WorkPlan"].Get(700).GetInt("LabelID")));
		Assert.Equal(10, Db["Doc"].Get(90).GetInt("WorkFlag"));

		page.Find(".dx-scheduler-tooltip .dx-scheduler-delete").Click();
		page.WaitForAssertion(() => Assert.Null(Db["WorkPlan"].Get(700)));

		// The closed order's plan neither opens its form nor moves.
		var closed = page.Find(".dx-apt[data-id='701']");
		closed.Click();
		closed.DoubleClick();
		Assert.Empty(page.FindAll(".dx-scheduler-form"));
		closed.TriggerEvent("ondragstart", new DragEventArgs());
		page.Find(Slot(Today.AddHours(16), 3)).TriggerEvent("ondrop", new DragEventArgs());
		// Plan 701 stays at 11:00 because its order has IDState 1.
		Assert.Equal(Today.AddHours(11), Db["WorkPlan"].Get(701).GetDateTime("DateTimeFrom"));
	}

	[Fact]
	public void ACustomerWithoutVehiclesGetsAWarning()
	{
		var page = Render<WorkPlan>();
		page.Find(Slot(Today.AddHours(12), 2)).DoubleClick();
		// The customer picker is the third combo box of the form.
		var customer = page.FindAll(".dx-scheduler-form .dx-combobox")[2];
		customer.QuerySelector("input").Input("Auto");
		page.FindAll(".dx-scheduler-form .dx-combobox")[2].QuerySelector("li").MouseDown();
		// Contact 2 owns no vehicle, so asking for its vehicles raises a message in the dialog
		// host.
		page.FindAll(".dx-scheduler-form .dx-combobox")[2].QuerySelector("button:has(.fa-car)").Click();
		dialogs.WaitForAssertion(() => Assert.Contains("no vehicle", dialogs.Find(".av-message").TextContent));
	}

	[Fact]
	public void AnOrdersWorkIsPlannedFromTheOrderAndTakesThePlansTime()
	{
		// The order is loaded synchronously, and its work collection is passed to the view as a
		// parameter.
		var order = VECTONX.Library.BELSADEX.Sale.OrderOut.GetAsync(90).Result;
		var (host, result) = ShowView("WorkPlan", new AvalancheX.ParameterMap { { "FlowWorkCollection", order.FlowWorkCollection } });
		host.Find(Slot(Today.AddHours(13), 1)).DoubleClick();
		var inputs = host.FindAll(".dx-scheduler-form input").Select(i => i.GetAttribute("value")).ToList();
		Assert.Contains("Auto Trans", inputs);
		// The note may be held in the value attribute or in the element's text.
		Assert.Contains("brakes", host.Find(".dx-scheduler-form textarea").GetAttribute("value") ?? host.Find(".dx-scheduler-form textarea").TextContent);
		host.Find(".dx-scheduler-save").Click();
		host.WaitForState(() => Db["WorkPlan"].Rows.Any(r => r.ID > 702));
		var row = Db["WorkPlan"].Rows.Single(r => r.ID > 702);
		Assert.Equal((90, "OV26-00090"), (row.GetInt("IDDoc"), Db["Doc"].Get(90).GetString("DocNumber")));

		host.Find(".av-view .av-accept").Click();
		// Accepting the view completes the result with true.
		Assert.Equal(true, result.Result);
		var work = order.FirstFlowWork;
		// The order's work takes 9:00 and source 2, those of plan 700, not those of the plan saved
		// above at 13:00 in source 1.
		Assert.Equal((Today.AddHours(9), 2), (work.DateTimeFrom, work.IDWorkSource));
	}
}
