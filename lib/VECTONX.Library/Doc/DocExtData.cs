/*
 * Turns stored documents into read-only rows for the document browser and filters them.
 * DocExtDataCollection.GetAsync keeps the documents whose object type is in the given list and
 * whose state is among the filter's chosen states. It builds each row with DocExtData.Fetch, which
 * reads the document's own fields and looks up its vehicle, customer name, work plan date, work
 * flag and flag name. It then keeps only the rows inside the date range whose number, customer,
 * vehicle, driver or note matches the searched text. DocExtFilter turns its three state checkboxes
 * into state IDs, so with none checked no document is listed.
 */
using AvalancheX.Business;
using Server;
using VECTONX.Library.BELSADEX.Doc;

namespace VECTONX.Library.Doc;

/// <summary>A document with its customer, vehicle, planned work, work flag and totals, as the document browser lists it.</summary>
public class DocExtData : BusinessBase
{
	public int IDDoc { get; private set; }
	public string DocNum { get; private set; }
	public int IDState { get; private set; }
	public int IDWebShop { get; private set; }
	public DateTime CreateTime { get; private set; }
	public DateTime ModifyTime { get; private set; }
	public DateTime WorkPlanDateTimeFrom { get; private set; }
	public int DocFlag { get; private set; }
	public string DocFlagName { get; private set; }
	public string VehicleName { get; private set; }
	public int VehicleKMState { get; private set; }
	public string ContactName { get; private set; }
	public string VehicleDriverName { get; private set; }
	public string DocNote { get; private set; }
	public decimal DocPriceTotalExclVAT { get; private set; }
	public decimal DocPriceTotalInclVAT { get; private set; }
	/// <summary>
	/// Kept only for the date filter in GetAsync and not shown in the browser.
	/// </summary>
	internal DateTime DocDate { get; private set; }

	internal static DocExtData Fetch(Database db, Row row)
	{
		// The vehicle is read once and used for both the plate and the driver; when the document
		// has no vehicle row, both stay null.
		var vehicle = db["Vehicle"].Get(row.GetInt("IDContactVehicle"));
		var item = new DocExtData
		{
			IDDoc = row.ID,
			DocNum = row.GetString("DocNumber"),
			IDState = row.GetInt("IDState"),
			IDWebShop = row.GetInt("IDWebShop"),
			CreateTime = row.GetDateTime("CreateTime"),
			ModifyTime = row.GetDateTime("ModifyTime"),
			WorkPlanDateTimeFrom = DocInfo.GetWorkPlanDate(db, row.ID),
			DocFlag = VECTONX.Library.BELSADEX.Sale.OrderOut.WorkFlagOf(row),
			VehicleName = vehicle?.GetString("SPZ"),
			VehicleKMState = row.GetInt("KMState"),
			ContactName = db["Contact"].Get(row.GetInt("IDContactCustomer"))?.GetString("Name"),
			VehicleDriverName = vehicle?.GetString("DriverName"),
			DocNote = row.GetString("DocNote"),
			DocPriceTotalExclVAT = row.GetDecimal("PriceTotalExclVAT"),
			DocPriceTotalInclVAT = row.GetDecimal("PriceTotalInclVAT"),
			DocDate = row.GetDateTime("DocDate"),
			IsReadOnly = true,
		};
		// Set after the initializer because it needs the computed DocFlag; it stays null when the
		// flag has no entry in OrderOutWorkFlagX.
		item.DocFlagName = db["OrderOutWorkFlagX"].Get(item.DocFlag)?.GetString("Name");
		item.MarkOld();
		return item;
	}
}

public class DocExtDataCollection : BusinessListBase<DocExtData>
{
	/// <summary>
	/// Marked read-only, like every DocExtData it holds.
	/// </summary>
	private DocExtDataCollection(IEnumerable<DocExtData> items) : base(items) => IsReadOnly = true;

	public static DocExtDataCollection Empty() => new(Enumerable.Empty<DocExtData>());

	/// <summary>The documents of the object types that match the filter: a chosen state, the date range (each end open when
	/// not set) and the text in the number, customer, vehicle, driver or note (case and spaces ignored).</summary>
	public static Task<DocExtDataCollection> GetAsync(DocExtFilter filter, IEnumerable<int> idObjectTypeList)
	{
		var db = Database.Current;
		// Read once before the query, because IDStateList builds a new array on each call.
		var states = filter.IDStateList;
		// Fetch runs, with all its lookups, for every document of a listed type and chosen state
		// before the date and text tests. DateTime.MinValue leaves that end of the range open. The
		// upper bound is the day after DocDateTo, so DocDateTo 5 March still takes a document
		// dated 5 March 18:00.
		var items = db["Doc"].Rows.Where(r => idObjectTypeList.Contains(r.GetInt("IDObjectType")) && states.Contains(r.GetInt("IDState")))
			.Select(r => DocExtData.Fetch(db, r))
			.Where(d => (filter.DocDateFrom == DateTime.MinValue || d.DocDate >= filter.DocDateFrom.Date)
				&& (filter.DocDateTo == DateTime.MinValue || d.DocDate < filter.DocDateTo.Date.AddDays(1))
				&& new[] { d.DocNum, d.ContactName, d.VehicleName, d.VehicleDriverName, d.DocNote }.Any(t => TextSearch.Contains(t, filter.SearchedText)));
		return Task.FromResult(new DocExtDataCollection(items));
	}
}

/// <summary>What the document browser looks for: a text, the states (deleted, open, closed) and a date range.</summary>
public class DocExtFilter : BusinessBase
{
	public string SearchedText { get => GetProperty(string.Empty); set => SetProperty(value); }
	public bool StateDeleted { get => GetProperty<bool>(); set => SetProperty(value); }
	public bool StateOpened { get => GetProperty<bool>(); set => SetProperty(value); }
	public bool StateClosed { get => GetProperty<bool>(); set => SetProperty(value); }
	public DateTime DocDateFrom { get => GetProperty<DateTime>(); set => SetProperty(value); }
	public DateTime DocDateTo { get => GetProperty<DateTime>(); set => SetProperty(value); }

	/// <summary>The states chosen: -1 deleted, 0 open, 1 closed.</summary>
	public int[] IDStateList => new[] { (StateDeleted, -1), (StateOpened, 0), (StateClosed, 1) }.Where(s => s.Item1).Select(s => s.Item2).ToArray();
}
