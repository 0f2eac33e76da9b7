using AvalancheX.Business;
using Server;

namespace VECTONX.Library.Contact;

/// <summary>A vehicle offered while a plate is typed, with its brand, owner and driver.</summary>
public class PartnerVehicleHint
{
	public int IDContact { get; init; }
	public int IDContactOwner { get; init; }
	public string SPZ { get; init; }
	public string BrandName { get; init; }
	public string OwnerName { get; init; }
	public string DriverName { get; init; }
}

public class PartnerVehicleHintCollection : BusinessListBase<PartnerVehicleHint>
{
	private PartnerVehicleHintCollection(IEnumerable<PartnerVehicleHint> items) : base(items) { }

	public static PartnerVehicleHintCollection Empty() => new(Enumerable.Empty<PartnerVehicleHint>());

	/// <summary>The vehicles whose plate contains the text (case and spaces ignored).</summary>
	public static Task<PartnerVehicleHintCollection> GetAsync(string spz)
	{
		var db = Database.Current;
		var text = (spz ?? string.Empty).Replace(" ", string.Empty);
		return Task.FromResult(new PartnerVehicleHintCollection(db["Vehicle"].Rows
			.Where(r => (r.GetString("SPZ") ?? string.Empty).Replace(" ", string.Empty).Contains(text, StringComparison.OrdinalIgnoreCase))
			.OrderBy(r => r.GetString("SPZ"))
			.Select(r => new PartnerVehicleHint
			{
				IDContact = r.ID,
				IDContactOwner = r.GetInt("IDContactOwner"),
				SPZ = r.GetString("SPZ"),
				BrandName = db["VehicleBrandX"].Get(r.GetInt("IDVehicleBrand"))?.GetString("Name") ?? r.GetString("BrandName"),
				OwnerName = db["Contact"].Get(r.GetInt("IDContactOwner"))?.GetString("Name"),
				DriverName = r.GetString("DriverName"),
			})));
	}
}

/// <summary>A link of a partner to another contact; type 3201 links the partner's vehicles.</summary>
public class PartnerLink
{
	public const int VehicleLinkType = 3201;

	public int IDPartnerLinkType { get; init; }
	public int IDContact { get; init; }
}

public class PartnerLinkCollection : BusinessListBase<PartnerLink>
{
	private PartnerLinkCollection(IEnumerable<PartnerLink> items) : base(items) { }

	/// <summary>The partner's links: the vehicles it owns.</summary>
	public static Task<PartnerLinkCollection> GetAsync(int idPartner) => Task.FromResult(new PartnerLinkCollection(Database.Current["Vehicle"].Rows
		.Where(r => r.GetInt("IDContactOwner") == idPartner).Select(r => new PartnerLink { IDPartnerLinkType = PartnerLink.VehicleLinkType, IDContact = r.ID })));
}

/// <summary>A vehicle with its brand, owner and driver.</summary>
public class ContactVehicleInfo
{
	public int IDContact { get; init; }
	public string BrandName { get; init; }
	public string OwnerName { get; init; }
	public string DriverName { get; init; }
	public string DriverPhone { get; init; }

	/// <summary>The vehicle as the owner (tenant) sees it; null when there is none.</summary>
	public static Task<ContactVehicleInfo> GetAsync(int idContactVehicle, int idOwner)
	{
		var db = Database.Current;
		var hint = db["Vehicle"].Get(idContactVehicle);
		return Task.FromResult(hint == null ? null : new ContactVehicleInfo
		{
			IDContact = hint.ID,
			BrandName = db["VehicleBrandX"].Get(hint.GetInt("IDVehicleBrand"))?.GetString("Name") ?? hint.GetString("BrandName"),
			OwnerName = db["Contact"].Get(hint.GetInt("IDContactOwner"))?.GetString("Name"),
			DriverName = hint.GetString("DriverName"),
			DriverPhone = hint.GetString("DriverPhone"),
		});
	}
}
