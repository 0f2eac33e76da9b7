using System.Xml.Linq;
using AvalancheX.Business;
using Server;

namespace VECTONX.Library.BELSADEX.Doc;

/// <summary>A document as the document selector lists it: number, type, state, date, partner, vehicle, note and the
/// start of its first planned work.</summary>
public class DocInfo : BusinessBase
{
	public int IDDoc { get; private set; }
	public int IDObjectType { get; private set; }
	public int IDState { get; private set; }
	public string StateName { get; private set; }
	public string DocNumber { get; private set; }
	public DateTime DocDate { get; private set; }
	public string PartnerName { get; private set; }
	public string VehicleSPZ { get; private set; }
	public string DocNote { get; private set; }
	public DateTime WorkPlanDate { get; private set; }

	internal static DocInfo Fetch(Database db, Row row)
	{
		var item = new DocInfo
		{
			IDDoc = row.ID,
			IDObjectType = row.GetInt("IDObjectType"),
			IDState = row.GetInt("IDState"),
			StateName = db["StateX"].Get(row.GetInt("IDState"))?.GetString("Name"),
			DocNumber = row.GetString("DocNumber"),
			DocDate = row.GetDateTime("DocDate"),
			PartnerName = db["Contact"].Get(row.GetInt("IDContactCustomer"))?.GetString("Name"),
			VehicleSPZ = db["Vehicle"].Get(row.GetInt("IDContactVehicle"))?.GetString("SPZ"),
			DocNote = row.GetString("DocNote"),
			WorkPlanDate = GetWorkPlanDate(db, row.ID),
			IsReadOnly = true,
		};
		item.MarkOld();
		return item;
	}

	/// <summary>The start of the document's first plan in the work plan; DateTime.MinValue when none is planned.</summary>
	public static DateTime GetWorkPlanDate(Database db, int idDoc) => db["WorkPlan"].Rows
		.Where(w => w.GetInt("IDDoc") == idDoc).Select(w => w.GetDateTime("DateTimeFrom")).DefaultIfEmpty(DateTime.MinValue).Min();
}

public class DocInfoCollection : BusinessListBase<DocInfo>
{
	private DocInfoCollection(IEnumerable<DocInfo> items) : base(items) => IsReadOnly = true;

	/// <summary>The documents listed as &lt;Docs&gt;&lt;Doc IDDoc="n" /&gt;&lt;/Docs&gt;, in that order.</summary>
	public static Task<DocInfoCollection> GetAsync(string xml)
	{
		var db = Database.Current;
		var ids = string.IsNullOrWhiteSpace(xml) ? Enumerable.Empty<int>() : XElement.Parse(xml).Elements("Doc").Select(d => (int)d.Attribute(nameof(DocInfo.IDDoc)));
		return Task.FromResult(new DocInfoCollection(ids.Select(id => db["Doc"].Get(id)).Where(r => r != null).Select(r => DocInfo.Fetch(db, r))));
	}

	/// <summary>The documents whose number, partner or vehicle plate contains the text (case and spaces ignored), of the
	/// object types and states given (all when none is given), with a planned work when asked.</summary>
	public static Task<DocInfoCollection> SearchAsync(string text, int[] idObjectTypeList, int[] idStateList, bool hasWorkPlan)
	{
		var db = Database.Current;
		var items = db["Doc"].Rows
			.Where(r => (idObjectTypeList.Length == 0 || idObjectTypeList.Contains(r.GetInt("IDObjectType"))) && (idStateList.Length == 0 || idStateList.Contains(r.GetInt("IDState"))))
			.Select(r => DocInfo.Fetch(db, r))
			.Where(d => new[] { d.DocNumber, d.PartnerName, d.VehicleSPZ }.Any(t => TextSearch.Contains(t, text)))
			.Where(d => !hasWorkPlan || d.WorkPlanDate != DateTime.MinValue)
			.OrderByDescending(d => d.DocDate).ThenByDescending(d => d.DocNumber);
		return Task.FromResult(new DocInfoCollection(items));
	}

	/// <summary>The documents as the XML list GetAsync takes.</summary>
	public string ToXml() => new XElement("Docs", this.Select(d => new XElement("Doc", new XAttribute(nameof(DocInfo.IDDoc), d.IDDoc)))).ToString();
}
