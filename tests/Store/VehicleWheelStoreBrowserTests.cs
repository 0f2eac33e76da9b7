/*
 * Checks the vehicle wheel-store browser against seeded data: two owners, two vehicles and three
 * stored tyre sets under one document. Search renders the page and fills any given filters into
 * its first three editors, plate, tread depth and owner, matched by position. It then submits the
 * form. Results are grouped per vehicle, and DataRows skips the group header rows, so counts cover
 * only stored sets.
 */
using AngleSharp.Dom;
using BRATEREX.WebClient.Views.BELSADEX.Areas.Store.Pages;

namespace BRATEREX.WebClient.Tests.Store;

public class VehicleWheelStoreBrowserTests : TestBase
{
	public VehicleWheelStoreBrowserTests()
	{
		Insert("Contact", new { ID = 1, Name = "Jan Novak" });
		Insert("Contact", new { ID = 3, Name = "Auto Trans" });
		// Vehicle 10 names its model only as text, while vehicle 11 picks one from the model list;
		// the owner test relies on that.
		Insert("Vehicle", new { ID = 10, SPZ = "1AB 2345", IDContactOwner = 1, DriverName = "Petra Svobodova", IDVehicleBrand = 1, IDVehicleModelSerie = 2, Model = "Combi", KMState = 123456 });
		Insert("Vehicle", new { ID = 11, SPZ = "2XY 9876", IDContactOwner = 3, IDVehicleBrand = 1, IDVehicleModelSerie = 2, IDVehicleModel = 1 });
		Insert("Doc", new { ID = 100, DocNumber = "ZK-1" });
		Insert("VehicleWheelStore", new { IDVehicle = 10, IDDoc = 100, StoreDate = "2026-04-02", AmountFree = 4m, PneuDimension = "205/55 R16", IDSeason = 2, DiscTypeCode = "A", TreadDepth = 6.5m, IDContactLocation = 1 });
		// This set has no free amount and the lowest tread depth, 3.2.
		Insert("VehicleWheelStore", new { IDVehicle = 10, IDDoc = 100, StoreDate = "2026-10-20", AmountFree = 0m, PneuDimension = "205/55 R16", IDSeason = 1, DiscTypeCode = "S", TreadDepth = 3.2m, IDContactLocation = 2 });
		Insert("VehicleWheelStore", new { IDVehicle = 11, IDDoc = 100, StoreDate = "2026-10-21", AmountFree = 4m, PneuDimension = "225/45 R17", IDSeason = 2, DiscTypeCode = "A", IDContactLocation = 3 });
	}

	/// <summary>
	/// A null filter leaves its editor empty, so it does not narrow the search.
	/// </summary>
	private IRenderedComponent<VehicleWheelStoreBrowser> Search(string plate = null, string treadDepth = null, string owner = null)
	{
		var page = Render<VehicleWheelStoreBrowser>();
		var editors = page.FindAll(".dx-editor input");
		if (plate != null) editors[0].Input(plate);
		if (treadDepth != null) editors[1].Input(treadDepth);
		if (owner != null) editors[2].Input(owner);
		page.Find("button[type=submit]").Click();
		return page;
	}

	private static List<IElement> DataRows(IRenderedComponent<VehicleWheelStoreBrowser> page) => page.FindAll("tbody tr:not(.dx-grid-group-row)").ToList();

	[Fact]
	public void SearchByPlateShowsTheVehiclesSetsGroupedUnderTheVehicle()
	{
		// A lowercase plate without its space still matches "1AB 2345".
		var page = Search(plate: "1ab2345");

		var group = page.Find(".dx-grid-group-row");
		Assert.Contains("1AB 2345", group.QuerySelector("a").TextContent);
		Assert.Contains("Jan Novak, Petra Svobodova, Skoda, Octavia, Combi", group.TextContent);
		// The odometer reading is shown with a thousands separator.
		Assert.Contains("123,456 km", group.TextContent);
		var rows = DataRows(page);
		Assert.Equal(2, rows.Count);
		Assert.Equal("/sale/orderout/100", rows[0].QuerySelector("a").GetAttribute("href"));
		Assert.Contains(rows[0].QuerySelectorAll("td"), c => c.TextContent == "Winter");
		Assert.Contains(rows[0].QuerySelectorAll("td"), c => c.TextContent == "Alloy");
		Assert.Contains(rows[0].QuerySelectorAll("td"), c => c.TextContent == "A01");
		Assert.DoesNotContain("datagrid-row-danger", rows[0].ClassName ?? string.Empty);
		Assert.Contains("datagrid-row-danger", rows[1].ClassName);
	}

	[Fact]
	public void TreadDepthLimitKeepsOnlySetsWithLessTread()
	{
		// A limit of 5 keeps the 3.2 set; the 6.5 set and the set without a tread depth fall out.
		var rows = DataRows(Search(treadDepth: "5"));

		Assert.Single(rows);
		Assert.Contains(rows[0].QuerySelectorAll("td"), c => c.TextContent == "3.2");
	}

	[Fact]
	public void OwnerFilterFindsTheOwnersSetsAndAnUnknownOwnerLeavesTheGridEmpty()
	{
		// The model chosen from the model list is named.
		var group = Search(owner: "auto").Find(".dx-grid-group-row").TextContent;
		Assert.Contains("2XY 9876", group);
		Assert.Contains("Auto Trans, Skoda, Octavia, Octavia III", group);
		// An owner that matches no one leaves no data rows at all.
		Assert.Empty(DataRows(Search(owner: "Nobody")));
	}
}
