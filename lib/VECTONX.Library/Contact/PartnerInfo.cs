using System.Xml.Linq;
using AvalancheX.Business;
using Server;

namespace VECTONX.Library.Contact;

/// <summary>A partner as a row of the partner lists.</summary>
public class PartnerInfo : BusinessBase
{
	public int IDContact { get; private set; }
	/// <summary>The partner is the contact itself.</summary>
	public int IDPartner => IDContact;
	public int IDObjectType { get; private set; }
	public string Name { get; private set; }
	public string Street { get; private set; }
	public string City { get; private set; }
	public string Zip { get; private set; }
	public string Phone { get; private set; }
	public string NumID { get; private set; }

	/// <summary>The partner's company or person.</summary>
	public Task<Core.Contact> EnsureContactLoaded() => Core.Contact.GetPartnerAsync(IDContact);

	internal static PartnerInfo Fetch(Row row)
	{
		var item = new PartnerInfo
		{
			IDContact = row.ID,
			IDObjectType = row.GetInt(nameof(IDObjectType)),
			Name = row.GetString(nameof(Name)),
			Street = string.Join(" ", new[] { row.GetString(nameof(Street)), row.GetString("HouseNum") }.Where(s => !string.IsNullOrEmpty(s))),
			City = row.GetString(nameof(City)),
			Zip = row.GetString(nameof(Zip)),
			Phone = row.GetString(nameof(Phone)),
			NumID = row.GetString(nameof(NumID)),
			IsReadOnly = true,
		};
		item.MarkOld();
		return item;
	}
}

public class PartnerInfoCollection : BusinessListBase<PartnerInfo>
{
	private PartnerInfoCollection(IEnumerable<PartnerInfo> items) : base(items) => IsReadOnly = true;

	/// <summary>The partners listed as &lt;Contacts&gt;&lt;Contact IDContact="n" /&gt;...&lt;/Contacts&gt;.</summary>
	public static Task<PartnerInfoCollection> GetAsync(string contactIDsXml)
	{
		var ids = string.IsNullOrWhiteSpace(contactIDsXml) ? Enumerable.Empty<int>()
			: XDocument.Parse(contactIDsXml).Root.Elements("Contact").Select(e => (int)e.Attribute("IDContact"));
		var table = Database.Current["Contact"];
		return Task.FromResult(new PartnerInfoCollection(ids.Select(table.Get).Where(r => r != null).Select(PartnerInfo.Fetch)));
	}

	/// <summary>Partners whose name contains the text or whose company number is the text, of the allowed partner
	/// types and roles (an empty list allows any), without the excluded company numbers.</summary>
	public static Task<PartnerInfoCollection> SearchAsync(string text, int[] allowedObjectTypes, int[] allowedRoles, string[] numIDExcludedList)
	{
		text = text?.Trim() ?? string.Empty;
		var rows = Database.Current["Contact"].Rows.Where(r =>
			((r.GetString("Name") ?? string.Empty).Contains(text, StringComparison.CurrentCultureIgnoreCase) || r.GetString("NumID") == text)
			&& (allowedObjectTypes.Length == 0 || allowedObjectTypes.Contains(r.GetInt("IDPartnerType")))
			&& (allowedRoles.Length == 0 || ValueConverter.To<int[]>(r.GetValueOrDefault("IDRoleList"))?.Intersect(allowedRoles).Any() == true)
			&& !numIDExcludedList.Contains(r.GetString("NumID")));
		return Task.FromResult(new PartnerInfoCollection(rows.OrderBy(r => r.GetString("Name")).Select(PartnerInfo.Fetch)));
	}
}
