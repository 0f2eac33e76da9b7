/*
 * Tests the order page header and its main toolbar: finding a vehicle by plate, choosing a
 * customer, saving a new order, then refreshing, closing, deleting and printing. The constructor
 * seeds a customer with a role list, a contact with an empty role list, two vehicles whose plates
 * share 1AB and an open order 50 numbered with the current year's prefix. It also renders the
 * toolbar outlet and the dialog host. Toolbar and Enabled find toolbar buttons by their title.
 */
using BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Pages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Sections;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;

namespace BRATEREX.WebClient.Tests.Sale;

public class OrderOutTests : TestBase
{
	private readonly IRenderedComponent<SectionOutlet> toolbar;
	private readonly IRenderedComponent<AvalancheX.WasmClient.Components.ViewHost> dialogs;

	public OrderOutTests()
	{
		Insert("Contact", new { ID = 1, IDObjectType = 1, Name = "Auto Trans", City = "Brno", IDPartnerType = 1001, IDRoleList = new[] { 3010 } });
		Insert("Contact", new { ID = 2, IDObjectType = 1, Name = "Supplier", IDPartnerType = 1001, IDRoleList = Array.Empty<int>() });
		Insert("Vehicle", new { ID = 10, SPZ = "1AB 2345", IDContactOwner = 1, DriverName = "Petra", DriverPhone = "777", KMState = 1000,
			IDVehicleBrand = 1, IDVehicleModelSerie = 2, IDVehicleModel = 1 });
		Insert("Vehicle", new { ID = 11, SPZ = "1AB 9999", IDContactOwner = 1 });
		Insert("Doc", new { ID = 50, IDObjectType = 10003, DocNumber = $"OV{DateTime.Today:yy}-00050", IDState = 0, DocDate = "2026-12-01", IDContactCustomer = 1, IDContactVehicle = 10, DocNote = "stored" });
		Insert("FlowWork", new { IDDoc = 50, IDWorkSource = 1, IDWorkType = 1, Description = "tyres" });
		toolbar = Render<SectionOutlet>(p => p.Add(o => o.SectionName, "MainToolbar"));
		dialogs = Render<AvalancheX.WasmClient.Components.ViewHost>();
	}

	private void Toolbar(string command) => toolbar.Find($"button[title='{command}']").Click();

	private bool Enabled(string command) => !toolbar.Find($"button[title='{command}']").HasAttribute("disabled");

	[Fact]
	public void NewOrderTakesVehicleWithItsOwnerAndGetsItsNumberOnSave()
	{
		var page = Render<OrderOut>();
		// A plate that matches one vehicle fills in the vehicle, its owner as customer, the driver
		// and the last mileage at once, without opening a selector.
		page.FindAll(".spz-edit-box input")[0].Input("1ab 2345");
		page.FindAll(".spz-edit-box button.dx-editor-button")[0].Click();
		Assert.Contains("Auto Trans, Brno", page.Markup);
		Assert.Contains("1AB 2345, Skoda Octavia Octavia III", page.Markup);
		Assert.Contains("Petra, 777", page.Markup);
		Assert.Contains("Last mileage: 1,000", page.Markup);

		// The mileage entered is stored on the new order and written back to vehicle 10.
		page.Find(".dx-editor input[type=number]").Change("1500");
		Assert.True(Enabled("Save"));
		Toolbar("Save");

		var row = Db["Doc"].Rows.Single(r => r.ID != 50);
		// The number continues the current year's series: with 00050 present, the new order gets
		// 00051.
		Assert.Equal($"OV{DateTime.Today:yy}-00051", row.GetString("DocNumber"));
		Assert.Equal((1, 10, 1500), (row.GetInt("IDContactCustomer"), row.GetInt("IDContactVehicle"), row.GetInt("KMState")));
		Assert.Equal(1500, Db["Vehicle"].Get(10).GetInt("KMState"));
		// After saving, the page navigates to the new order's URL, and a fresh render by ID shows
		// its number.
		page.WaitForAssertion(() => Assert.EndsWith($"/sale/orderout/{row.ID}", Services.GetRequiredService<NavigationManager>().Uri));
		var reloaded = Render<OrderOut>(p => p.Add(o => o.IDDoc, row.ID));
		Assert.Contains(row.GetString("DocNumber"), reloaded.Find(".state-panel").TextContent);
		// The browser lists open orders from the stored rows.
		Assert.Contains(row.GetString("DocNumber"), Render<OrderOutBrowser>().Find("tbody").TextContent);
	}

	[Fact]
	public void SeveralPlatesOpenTheVehicleSelectorAndACustomerMustBeAClientWithTheCustomerRole()
	{
		var page = Render<OrderOut>();
		// 1ab matches both seeded plates, so the search opens the selector. The click's task is
		// discarded because the search waits on that dialog; the second grid row picks 1AB 9999.
		page.FindAll(".spz-edit-box input")[0].Input("1ab");
		_ = page.FindAll(".spz-edit-box button.dx-editor-button")[0].ClickAsync(new MouseEventArgs());
		dialogs.WaitForElement(".av-view");
		dialogs.FindAll(".av-view .dx-grid tbody tr")[1].Click();
		dialogs.Find(".av-accept").Click();
		page.WaitForAssertion(() => Assert.Contains("1AB 9999", page.Markup));

		// The customer search is the last layout item holding a user icon. Contact 2 has an empty
		// role list, so searching supplier finds nothing and contact 1 stays the customer.
		var customerSearch = page.FindAll(".dx-formlayout-item, .dx-gridlayout div").Last(d => d.QuerySelector(".fa-user") != null);
		customerSearch.QuerySelector("input").Input("supplier");
		customerSearch.QuerySelector("button.dx-editor-button").Click();
		Assert.Contains("Auto Trans", page.Markup);
		Assert.DoesNotContain("Supplier", page.Markup);
	}

	[Fact]
	public void ToolbarRefreshesClosesAndDeletesTheOrder()
	{
		var page = Render<OrderOut>(p => p.Add(o => o.IDDoc, 50));
		// An unsaved note disables Close document; Refresh drops the change and reloads the stored
		// note.
		page.Find("textarea").Change("changed");
		Assert.False(Enabled("Close document"));
		Toolbar("Refresh");
		Assert.Equal("stored", page.Find("textarea").GetAttribute("value"));

		// Closing sets IDState to 1; the state panel then shows Closed, the note becomes read-only
		// and Delete document is disabled.
		Toolbar("Close document");
		Assert.Equal(1, Db["Doc"].Get(50).GetInt("IDState"));
		Assert.Contains("Closed", page.Find(".state-panel").TextContent);
		Assert.True(page.Find("textarea").HasAttribute("readonly"));
		Assert.False(Enabled("Delete document"));

		// Deleting an open order keeps its row in the database and sets IDState to -1.
		Insert("Doc", new { ID = 51, IDObjectType = 10003, DocNumber = "OV26-00051", IDState = 0, IDContactCustomer = 1 });
		Render<OrderOut>(p => p.Add(o => o.IDDoc, 51));
		Toolbar("Delete document");
		Assert.Equal(-1, Db["Doc"].Get(51).GetInt("IDState"));
	}

	[Fact]
	public void PrintListsTheOrdersTemplatesAndOpensTheReportOfTheSavedOrder()
	{
		var page = Render<OrderOut>(p => p.Add(o => o.IDDoc, 50));
		// Printing is disabled while there are unsaved changes. After Refresh, the report dialog
		// opens for ID 50 with template code ORDER.
		var templates = toolbar.FindAll(".dx-combobox option").Select(o => o.TextContent).ToList();
		Assert.Equal(new[] { "Order", "Stored wheels card", "Order summary" }, templates);
		var print = () => toolbar.Find("button.dx-editor-button:has(.fa-print)");

		page.Find("textarea").Change("unsaved");
		Assert.True(print().HasAttribute("disabled"));
		Toolbar("Refresh");
		print().Click();

		dialogs.WaitForElement(".av-view");
		Assert.Equal("50", dialogs.Find(".dx-report-ID").TextContent);
		Assert.Equal("ORDER", dialogs.Find(".dx-report-TemplateCode").TextContent);
	}
}
