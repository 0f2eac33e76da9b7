/*
 * Tests the service item catalogue page and its editor against the seeded catalogue. The page
 * shows the items as a tree and opens the chosen one in ServiceItemLiteEdit. There prices, flags,
 * the service kind and typed properties are edited and then written by the save button. The tests
 * read the stored ServiceItem and ItemProp rows back from Db.
 */
using BRATEREX.WebClient.Views.BELSADEX.Areas.Item.Components;
using BRATEREX.WebClient.Views.BELSADEX.Areas.Item.Pages;
using VECTONX.Library.BELSADEX.Item;

namespace BRATEREX.WebClient.Tests.Item;

/// <summary>Over the seed's service item catalogue (Tyre change (car) is item 11, with seven properties).</summary>
public class ServiceItemTests : TestBase
{
	/// <summary>
	/// Blocks on the collection load, and throws unless exactly one item has the ID.
	/// </summary>
	private static VECTONX.Library.BELSADEX.Item.ServiceItemLite Item(int id) => ServiceItemLiteCollection.GetAsync().Result.Single(i => i.ID == id);

	/// <summary>
	/// Labels are matched by prefix because price captions end with the currency and unit, such as
	/// "List price (Kč/pcs)".
	/// </summary>
	private static AngleSharp.Dom.IElement Field(IRenderedComponent<ServiceItemLiteEdit> editor, string caption) =>
		editor.FindAll(".dx-formlayout-item").First(i => i.QuerySelector("label")?.TextContent.StartsWith(caption) == true);

	[Fact]
	public void CatalogueIsAnExpandedTreeAndChoosingAnItemShowsItsEditor()
	{
		var page = Render<BRATEREX.WebClient.Views.BELSADEX.Areas.Item.Pages.ServiceItemLite>();
		page.WaitForAssertion(() => Assert.Contains(page.FindAll(".dx-treelist tbody tr"), r => r.TextContent.Contains("Wheel alignment")));
		var rows = page.FindAll(".dx-treelist tbody tr").Select(r => r.TextContent.Trim()).ToList();
		// The tree starts fully expanded with ten rows; collapsing the first node hides three of
		// them, leaving seven.
		Assert.Equal(10, rows.Count);
		Assert.Contains(rows, r => r.Contains("Wheel storage (season)") && r.Contains("set") && r.Contains("800.00"));

		page.FindAll(".dx-treelist tbody tr .dx-treelist-toggle").First().Click();
		Assert.Equal(7, page.FindAll(".dx-treelist tbody tr").Count);

		page.FindAll(".dx-treelist tbody tr").Single(r => r.TextContent.Contains("Oil change")).Click();
		// The chosen item's code appears in the heading and its properties in the grid.
		Assert.Contains("WS-02", page.Find("h5").TextContent);
		Assert.Contains("Oil amount", page.Find(".dx-grid").TextContent);
	}

	[Fact]
	public void ChoosingAnotherServiceEditsItsPropertiesAndTheTreeShowsTheSavedPrice()
	{
		var page = Render<BRATEREX.WebClient.Views.BELSADEX.Areas.Item.Pages.ServiceItemLite>();
		AngleSharp.Dom.IElement Row(string name) => page.FindAll(".dx-treelist tbody tr").Single(r => r.TextContent.Contains(name));
		page.WaitForAssertion(() => Row("Oil change"));
		Row("Tyre change (car)").Click();
		page.FindAll(".dx-grid tbody tr").Single(r => r.TextContent.Contains("Largest rim")).Click();
		// A property picked on Tyre change must not stay in the editor once Oil change is chosen.
		Row("Oil change").Click();
		Assert.DoesNotContain("Largest rim", page.Markup);
		page.FindAll(".dx-grid tbody tr").Single(r => r.TextContent.Contains("Oil amount")).Click();
		// The value editor of the chosen property is the last form item.
		page.FindAll(".dx-formlayout-item").Last().QuerySelector("input").Change("5");
		page.FindAll(".dx-formlayout-item").First(i => i.QuerySelector("label")?.TextContent.StartsWith("List price (") == true).QuerySelector("input").Change("650");
		page.Find(".service-item-save").Click();

		// Only Oil change was saved: its Oil amount is ItemProp 8, while ItemProp 2 keeps its
		// IValue of 19.
		Assert.Equal(5m, Db["ItemProp"].Get(8).GetDecimal("RValue"));
		Assert.Equal(19, Db["ItemProp"].Get(2).GetInt("IValue"));
		page.WaitForAssertion(() => Assert.Contains("650.00", Row("Oil change").TextContent));
	}

	[Fact]
	public void EditorSavesPricesOnlineFlagAndServiceKind()
	{
		var editor = Render<ServiceItemLiteEdit>(p => p.Add(e => e.ServiceItemLite, Item(11)));
		// Save stays disabled until a value changes, and again after saving.
		Assert.True(editor.Find(".service-item-save").HasAttribute("disabled"));
		Assert.Contains("List price (Kč/pcs)", editor.Markup);

		// Prices with and without VAT are kept in step at a ratio of 1.21: 605 / 1.21 = 500 and
		// 200 × 1.21 = 242.00.
		Field(editor, "List price incl. VAT").QuerySelector("input").Change("605");
		Assert.Equal("500", Field(editor, "List price (").QuerySelector("input").GetAttribute("value"));
		Field(editor, "Cost price (").QuerySelector("input").Change("200");
		Assert.Equal("242.00", Field(editor, "Cost price incl. VAT").QuerySelector("input").GetAttribute("value"));
		Field(editor, "Offered online").QuerySelector("input").Change(false);
		// The kind list's option "1" stores IDItemServiceKind 2.
		Field(editor, "Service kind").QuerySelector("select").Change("1");
		editor.Find(".service-item-save").Click();

		var row = Db["ServiceItem"].Get(11);
		Assert.Equal((500m, 200m, false, 2), (row.GetDecimal("ListPrice"), row.GetDecimal("PC"), row.GetBool("IsOnline"), row.GetInt("IDItemServiceKind")));
		Assert.Equal(50m, row.GetDecimal("Reward"));
		Assert.True(editor.Find(".service-item-save").HasAttribute("disabled"));

		// The service picker for currency 1 then lists the item under Tyre service at its new
		// price incl. VAT.
		var (dialog, _) = ShowView("FlowItemServiceInfo", new AvalancheX.ParameterMap { { "IDCurrency", 1 } });
		dialog.FindAll("a.list-group-item-action").First(a => a.TextContent == "Tyre service").Click();
		Assert.Contains("605.00 Kč", dialog.FindAll("a.list-group-item").Single(a => a.TextContent.Contains("Tyre change")).TextContent);
	}

	[Fact]
	public void GroupsCannotBeChanged()
	{
		var editor = Render<ServiceItemLiteEdit>(p => p.Add(e => e.ServiceItemLite, Item(1)));
		var prices = editor.FindAll(".dx-editor input[type=number]");
		// Item 1 is a group, so all four of its price inputs are read-only.
		Assert.Equal(4, prices.Count);
		Assert.All(prices, i => Assert.True(i.HasAttribute("readonly")));
	}

	[Fact]
	public void PropertiesAreEditedByTheirTypeAndStored()
	{
		var item = Item(11);
		var editor = Render<ServiceItemLiteEdit>(p => p.Add(e => e.ServiceItemLite, item));
		// Clicks the property's row and returns its value editor, the last form item.
		AngleSharp.Dom.IElement Choose(string property)
		{
			editor.FindAll(".dx-grid tbody tr").Single(r => r.TextContent.Contains(property)).Click();
			return editor.FindAll(".dx-formlayout-item").Last();
		}
		// The value as the property grid shows it, in the row's second cell.
		string Shown(string property) => editor.FindAll(".dx-grid tbody tr").Single(r => r.TextContent.Contains(property)).Children[1].TextContent.Trim();

		var rim = Choose("Largest rim");
		var unitAndType = editor.FindAll(".dx-formlayout").Last().QuerySelectorAll("select");
		// For Largest rim, the editor shows unit "in" and type Whole number.
		Assert.Equal(("in", "Whole number"), (unitAndType[0].QuerySelector("option[selected]").TextContent, unitAndType[1].QuerySelector("option[selected]").TextContent));
		rim.QuerySelector("input").Change("20");
		Choose("Duration").QuerySelector("input").Change("45.5");
		Choose("Balancing included").QuerySelector("input").Change(false);
		// Season option 0 is Summer, stored as IDSelectedPropValue 4; ticking SUV adds 3 to
		// vehicle kinds 1 and 2.
		Choose("Season").QuerySelector("select").Change("0");
		var kinds = Choose("Vehicle kinds");
		kinds.QuerySelectorAll("label").Single(l => l.TextContent.Contains("SUV")).QuerySelector("input").Change(true);
		Choose("Note for the web shop").QuerySelector("input").Change("Call first");
		Choose("Offered since").QuerySelector("input").Change("2026-04-01T08:30");

		// Decimals show with two places, and false shows as No.
		Assert.Equal(("20", "45.50", "No", "Summer", "Passenger car, Van, SUV"), (Shown("Largest rim"), Shown("Duration"), Shown("Balancing included"), Shown("Season"), Shown("Vehicle kinds")));
		editor.Find(".service-item-save").Click();

		var props = Db["ItemProp"].Rows.Where(r => r.GetInt("IDItem") == 11).ToDictionary(r => r.GetString("NameProp"));
		Assert.Equal(20, props["Largest rim"].GetInt("IValue"));
		Assert.Equal(45.5m, props["Duration"].GetDecimal("RValue"));
		Assert.False(props["Balancing included"].GetBool("BValue"));
		Assert.Equal(4, props["Season"].GetInt("IDSelectedPropValue"));
		// The selected values come back from the raw column and are converted to an int array
		// before the comparison.
		Assert.Equal(new[] { 1, 2, 3 }, AvalancheX.Business.ValueConverter.To<int[]>(props["Vehicle kinds"]["IDSelectedPropValueList"]));
		Assert.Equal("Call first", props["Note for the web shop"].GetString("Value"));
		Assert.Equal(new DateTime(2026, 4, 1, 8, 30, 0), props["Offered since"].GetDateTime("DValue"));
		// A property keeps its value in the member of its type only.
		Assert.False(item.ItemPropCollection.Single(p => p.NameProp == "Largest rim").CanWriteProperty("RValue"));
	}
}
