using AvalancheX.Business;
using Server;

namespace VECTONX.Library.Contact;

/// <summary>A partner offered while a name is typed.</summary>
public class PartnerHint
{
	public int IDContact { get; init; }
	public string ContactName { get; init; }
	public int IDObjectType { get; init; }
	public string FullAddress { get; init; }
	public string NumID { get; init; }
}

public class PartnerHintCollection : BusinessListBase<PartnerHint>
{
	private PartnerHintCollection(IEnumerable<PartnerHint> items) : base(items) { }

	public static PartnerHintCollection Empty() => new(Enumerable.Empty<PartnerHint>());

	/// <summary>Partners whose name contains the text, holding one of the roles and of one of the partner types
	/// (an empty list allows any); at most maxCount of them when it is above 0.</summary>
	public static Task<PartnerHintCollection> GetAsync(string text, int[] idRoleList, int[] idPartnerTypeList, int maxCount)
	{
		var hints = Database.Current["Contact"].Rows
			.Where(r => (r.GetString("Name") ?? string.Empty).Contains(text ?? string.Empty, StringComparison.CurrentCultureIgnoreCase)
				&& (idRoleList == null || idRoleList.Length == 0 || ValueConverter.To<int[]>(r.GetValueOrDefault("IDRoleList"))?.Intersect(idRoleList).Any() == true)
				&& (idPartnerTypeList == null || idPartnerTypeList.Length == 0 || idPartnerTypeList.Contains(r.GetInt("IDPartnerType"))))
			.OrderBy(r => r.GetString("Name"))
			.Select(r => new PartnerHint
			{
				IDContact = r.ID,
				ContactName = r.GetString("Name"),
				IDObjectType = r.GetInt("IDObjectType"),
				FullAddress = string.Join(", ", new[] { r.GetString("Street"), r.GetString("City") }.Where(s => !string.IsNullOrEmpty(s))),
				NumID = r.GetString("NumID"),
			});
		return Task.FromResult(new PartnerHintCollection(maxCount > 0 ? hints.Take(maxCount) : hints));
	}
}
