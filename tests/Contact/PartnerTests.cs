/*
 * Exercises the partner lookup and editing components against contacts that the constructor seeds
 * into the test database, rendering each component and driving it through its inputs and buttons.
 * Quick-search tests capture the component's callbacks into locals and assert which one fired.
 * Selector tests open a view in a ViewHost through ShowView and await the task that Accept
 * completes. Form tests bind a library object and check its properties after each change. Page
 * tests read the saved rows back from Db.
 */
using AngleSharp.Dom;
using AvalancheX.WasmClient.Components;
using BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Components;
using BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Pages;
using BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Pages;
using BRATEREX.WebClient.Views.BELSADEX.Areas.Core.Components;
using Microsoft.AspNetCore.Components;
using AvalancheX.Client.Interfaces;
using Microsoft.AspNetCore.Components.Sections;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Core = VECTONX.Library.Core;
using Partners = VECTONX.Library.Contact;

namespace BRATEREX.WebClient.Tests.Contact;

public class PartnerTests : TestBase
{
	public PartnerTests()
	{
		// Four contacts whose names all contain "auto", each shaped so that one quick-search limit
		// rules it out. Contact 1 carries the excluded NumID "111", contact 2 has IDPartnerType
		// 1003, and contact 4 has an empty role list. Only contact 3 passes every limit.
		Insert("Contact", new { ID = 1, IDObjectType = 1, Name = "Auto Trans", Street = "Main", HouseNum = "1", City = "Brno", Zip = "602 00", Phone = "555", NumID = "111", IDCountry = 53, IDPartnerType = 1001, IDRoleList = new[] { 3010 } });
		Insert("Contact", new { ID = 2, IDObjectType = 1, Name = "Auto Lux", NumID = "222", IDPartnerType = 1003, IDRoleList = new[] { 3010 } });
		Insert("Contact", new { ID = 3, IDObjectType = 3, Name = "Anna Autova", FirstName = "Anna", LastName = "Autova", BornDay = 5, IDGenderType = 2, IDPartnerType = 1001, IDRoleList = new[] { 3010 } });
		Insert("Contact", new { ID = 4, IDObjectType = 1, Name = "Auto Supplier", NumID = "27082440", IDPartnerType = 1001, IDRoleList = Array.Empty<int>() });
	}

	/// <summary>
	/// Finds a form item by the exact text of its label; First throws when no label matches, so a
	/// renamed caption fails the test here rather than at the assert.
	/// </summary>
	private static IElement Item(IRenderedComponent<IComponent> cut, string caption) =>
		cut.FindAll(".dx-formlayout-item").First(i => i.QuerySelector("label")?.TextContent == caption);

	[Fact]
	public void QuickSearchFindsPartnersWithinItsLimits()
	{
		(int IDContact, int IDContactType, string ContactName) found = default;
		int[] several = null;
		bool none = false;
		var cut = Render<PartnerQuickSearch>(p => p
			.Add(c => c.IsInFilteringMode, true)
			.Add(c => c.AllowedObjectTypes, new[] { 1001 })
			.Add(c => c.AllowedRoles, new[] { 3010 })
			.Add(c => c.NumIDExcludedList, new[] { "111" })
			.Add(c => c.ClearTextIfNoResultFound, true)
			.Add(c => c.ResultFound, v => found = v)
			.Add(c => c.ResultsFound, ids => several = ids)
			.Add(c => c.ResultNotFound, () => none = true)
			.Add(c => c.Buttons, b => b.AddMarkupContent(0, "<button class=\"caller\"></button>")));
		var search = () => cut.Find("button.dx-editor-button").Click();

		// Of the four "auto" names only contact 3 survives the limits set above, so ResultFound
		// fires once; its middle value 3 is contact 3's seeded IDObjectType.
		cut.Find("input").Input("auto");
		search();
		Assert.Equal((3, 3, "Anna Autova"), found);

		// "lux" matches only contact 2, whose IDPartnerType 1003 is not allowed, so ResultNotFound
		// fires. ClearTextIfNoResultFound empties the box, and ResultsFound is never called.
		cut.Find("input").Input("lux");
		search();
		Assert.True(none);
		Assert.Equal(string.Empty, cut.Find("input").GetAttribute("value"));
		Assert.Null(several);
		// The markup passed as Buttons is rendered inside the editor's input group.
		Assert.NotNull(cut.Find(".input-group button.caller"));

		// A partner the parent binds at the start can be removed.
		var bound = Render<PartnerQuickSearch>(p => p.Add(c => c.AllowRemoveContact, true).Add(c => c.IDContact, 1).Add(c => c.IDContactType, 1001));
		// Index 1 is the remove button; it is enabled because IDContact comes from the parameters,
		// without any search.
		Assert.False(bound.FindAll("button.dx-editor-button")[1].HasAttribute("disabled"));
	}

	[Fact]
	public void QuickSearchWithSeveralHitsReportsThemOrTakesTheSelectorsChoice()
	{
		int[] several = null;
		var filtering = Render<PartnerQuickSearch>(p => p.Add(c => c.IsInFilteringMode, true).Add(c => c.ResultsFound, ids => several = ids));
		filtering.Find("input").Input("auto");
		filtering.Find("button.dx-editor-button").Click();
		// Filtering mode with no limits reports all four hits through ResultsFound, in the order
		// the search returns them.
		Assert.Equal(new[] { 3, 2, 4, 1 }, several);

		int idContact = int.MinValue;
		var host = Render<AvalancheX.WasmClient.Components.ViewHost>();
		// Outside filtering mode the role limit leaves contacts 1, 2 and 3, so the several hits
		// open the selector instead of calling back.
		var cut = Render<PartnerQuickSearch>(p => p.Add(c => c.AllowedRoles, new[] { 3010 }).Add(c => c.IDContactChanged, id => idContact = id));
		cut.Find("input").Input("auto");
		// Not awaited: the click's handler waits for the selector view, which only ends with the
		// Accept below.
		_ = cut.Find("button.dx-editor-button").ClickAsync(new MouseEventArgs());
		host.WaitForElement(".av-view");
		Assert.Equal(3, host.FindAll(".av-view .dx-grid tbody tr").Count);
		// The third row is contact 1, which IDContactChanged reports after the view returns;
		// WaitForAssertion covers that asynchronous step.
		host.FindAll(".av-view .dx-grid tbody tr")[2].Click();
		host.Find(".av-accept").Click();
		cut.WaitForAssertion(() => Assert.Equal(1, idContact));
	}

	[Fact]
	public async Task SelectorShowsPartnersWithTheirKindAndReturnsTheChosenOne()
	{
		// ContactIDs is an XML list, and the rows follow its order: company 1, then person 3.
		var (host, result) = ShowView("PartnerInfo", new() { { "ContactIDs", "<Contacts><Contact IDContact=\"1\" /><Contact IDContact=\"3\" /></Contacts>" } });
		var rows = host.FindAll(".av-view .dx-grid tbody tr");
		// The icon class tells a company row from a person row, and the address text joins Street
		// and HouseNum.
		Assert.Equal("fa-solid fa-house fa-fw", rows[0].QuerySelector("span").ClassName);
		Assert.Contains("Main 1", rows[0].TextContent);
		Assert.Equal("fa-solid fa-user fa-fw", rows[1].QuerySelector("span").ClassName);
		host.Find(".av-view .dx-grid-filter-button").Click();
		Assert.Equal(new[] { "Company", "Person" }, host.FindAll(".dx-grid-filter-menu label").Select(l => l.TextContent.Trim()));

		host.FindAll(".av-view .dx-grid tbody tr")[1].Click();
		// Choosing the person row loads its detail form asynchronously, hence the wait.
		host.WaitForAssertion(() => Assert.Equal("Anna", Item(host, "First name").QuerySelector("input").GetAttribute("value")));
		// A cleared selection clears the contact and disables Accept.
		await ClearSelection(host);
		Assert.Empty(host.FindAll(".dx-formlayout-item"));
		Assert.True(host.Find(".av-accept").HasAttribute("disabled"));
		host.FindAll(".av-view .dx-grid tbody tr")[1].Click();
		host.Find(".av-accept").Click();
		// Accept completes the ShowView task with the selected PartnerInfo.
		Assert.Equal(3, Assert.IsType<Partners.PartnerInfo>(await result).IDContact);
	}

	[Fact]
	public async Task SelectorClosesAtOnceWhenItsSearchHitsOnePartner()
	{
		// A ViewHost must be rendered so that ShowView has somewhere to open the view; with a
		// single hit for "lux" the view completes without any click.
		Render<AvalancheX.WasmClient.Components.ViewHost>();
		var result = Services.GetRequiredService<IViewService>().ShowView(new("PartnerInfo", new() { { "ContactIDs", "<Contacts />" }, { "SearchedText", "lux" } }));
		Assert.Equal(2, Assert.IsType<Partners.PartnerInfo>(await result).IDContact);
	}

	[Fact]
	public async Task CompanyFormMasksByCountrySetsTheRegionAndVerifiesTheVatNumber()
	{
		// Prefix "60" for country 53 makes ZIP "602 11" resolve to South Moravia below.
		Insert("ZipRegion", new { IDCountry = 53, ZipPrefix = "60", Region = "South Moravia" });
		var company = (Core.ContactCompany)await Core.Contact.GetPartnerAsync(1);
		var cut = Render<ContactCompany>(p => p.Add(c => c.ContactCompany, company));

		// The masked Company ID input refuses "12ab", leaving NumID at its seeded "111", and
		// accepts eight digits.
		Item(cut, "Company ID").QuerySelector("input").Input("12ab");
		Assert.Equal("111", company.NumID);
		Item(cut, "Company ID").QuerySelector("input").Input("12345678");
		Assert.Equal("12345678", company.NumID);
		Item(cut, "ZIP").QuerySelector("input").Change("602 11");
		Assert.Equal(("602 11", "South Moravia"), (company.Zip, company.ContactRegion.Region));
		// Switching the country changes IDCountry to 185 and drops the region taken from the old
		// ZIP.
		Item(cut, "Country").QuerySelector("select").Change("4");
		Assert.Equal((185, (string)null), (company.IDCountry, company.ContactRegion.Region));

		Item(cut, "Tax ID").QuerySelector("input").Change("2020123456");
		// A passing check stores the number with the "SK" prefix in NumVATSK. "2020000000" then
		// fails the check, and Confirm marks it verified by hand.
		cut.FindAll("button").First(b => b.TextContent.Contains("VIES")).Click();
		Assert.True(company.VATNumData.IsVerified);
		Assert.Equal("SK2020123456", company.NumVATSK);
		Item(cut, "Tax ID").QuerySelector("input").Change("2020000000");
		cut.FindAll("button").First(b => b.TextContent.Contains("VIES")).Click();
		Assert.False(company.VATNumData.IsVerified);
		cut.FindAll("button").First(b => b.TextContent.Contains("Confirm")).Click();
		Assert.True(company.VATNumData.IsVerified);
	}

	[Fact]
	public async Task PersonFormEditsNamesBirthDatePartsAndGender()
	{
		var person = (Core.ContactPerson)await Core.Contact.GetPartnerAsync(3);
		var cut = Render<ContactPerson>(p => p.Add(c => c.ContactPerson, person));

		Item(cut, "Last name").QuerySelector("input").Change("Novakova");
		Item(cut, "Day").QuerySelector("input").Change("");
		Item(cut, "Month").QuerySelector("input").Change("7");
		Item(cut, "Gender").QuerySelector("select").Change("0");
		Item(cut, "Passport").QuerySelector("input").Change("P123");

		// An emptied Day becomes int.MinValue, the value these components use for no number; the
		// gender list's first option maps to IDGenderType 1.
		Assert.Equal(("Novakova", int.MinValue, 7, 1, "P123"), (person.LastName, person.BornDay, person.BornMonth, person.IDGenderType, person.PassportNumber));
	}

	/// <summary>The company editor page as its route opens it, with its OK in the layout's page section.</summary>
	private (IRenderedComponent<PageFrame> Page, Func<IElement> Accept) CompanyEditPage(int idContact)
	{
		// The page renders its OK button into the "PageAccept" section, which only appears where
		// an outlet of that name is rendered. The returned Func looks up the button afresh on each
		// call, so it sees the latest render.
		var accept = Render<SectionOutlet>(p => p.Add(o => o.SectionName, "PageAccept"));
		var page = Render<PageFrame>(p => p.AddChildContent<PartnerCompanyEdit>(c => c.Add(e => e.IDContact, idContact)));
		return (page, () => accept.Find(".av-accept"));
	}

	[Fact]
	public void CompanyMadeOnTheEditorPageFromTheRegisterIsACustomerThatANewOrderFinds()
	{
		Insert("CompanyRegister", new { NumID = "99887766", Name = "Register Co", City = "Ostrava", IDLegalForm = 2 });
		// int.MinValue opens the editor on a new company.
		var (page, accept) = CompanyEditPage(int.MinValue);
		Item(page, "Country").QuerySelector("select").Change("1");
		Item(page, "Company ID").QuerySelector("input").Input("99887766");
		// Find by company ID fills the form from the CompanyRegister row, so Name, City and
		// IDLegalForm come from there.
		page.FindAll("button").First(b => b.TextContent.Contains("Find by company ID")).Click();
		Assert.Equal("Register Co", Item(page, "Name").QuerySelector("input").GetAttribute("value"));
		accept().Click();
		var row = Db["Contact"].Rows.Single(r => r.GetString("Name") == "Register Co");
		// The saved company gets IDPartnerType 1001, the same type as the customer contacts seeded
		// above.
		Assert.Equal(("Ostrava", 2, 1001), (row.GetString("City"), row.GetInt("IDLegalForm"), row.GetInt("IDPartnerType")));

		var order = Render<OrderOut>();
		// The customer box is the last grid cell that holds the user icon.
		var customerSearch = order.FindAll(".dx-gridlayout div").Last(d => d.QuerySelector(".fa-user") != null);
		customerSearch.QuerySelector("input").Input("register");
		customerSearch.QuerySelector("button.dx-editor-button").Click();
		Assert.Contains("Register Co, Ostrava", order.Markup);
	}

	[Fact]
	public void VatCheckOfASavedCompanyIsSaved()
	{
		Insert("Contact", new { ID = 5, IDObjectType = 1, Name = "Pneu Servis", NumTax = "CZ27082440", IDCountry = 53, IDPartnerType = 1001, IDRoleList = new[] { 3010 } });
		var (page, accept) = CompanyEditPage(5);
		// A VIES check on a saved company counts as a change, so the page enables OK; saving then
		// writes VATNumIsVerified.
		page.FindAll("button").First(b => b.TextContent.Contains("VIES")).Click();
		Assert.False(accept().HasAttribute("disabled"));
		accept().Click();
		Assert.True(Db["Contact"].Get(5).GetBool("VATNumIsVerified"));
	}

	[Fact]
	public void CompanyEditorTakesAnExistingPartnerButRefusesOneThatIsNoCustomer()
	{
		// NumID "27082440" belongs to contact 4, which has no roles.
		var (host, result) = ShowView("PartnerCompanyEdit", new() { { "IDContact", int.MinValue }, { "IDCountry", 53 }, { "IDPartnerType", 1001 }, { "NumID", "27082440" } });

		host.FindAll("button").First(b => b.TextContent.Contains("Find by company ID")).Click();
		Assert.Equal("Auto Supplier", Item(host, "Name").QuerySelector("input").GetAttribute("value"));
		host.Find(".av-accept").Click();

		// Accept leaves the view open and its task unfinished, because the found partner lacks the
		// role the editor requires.
		Assert.False(result.IsCompleted);
		Assert.NotNull(host.Find(".av-view"));
	}
}
