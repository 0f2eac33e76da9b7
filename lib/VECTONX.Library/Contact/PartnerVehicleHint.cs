using AvalancheX.Business;
using Server;
using VECTONX.Library.GPD.Contact;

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
	public static async Task<PartnerVehicleHintCollection> GetAsync(string spz) =>
		new((await PartnerVehicleInfoCollection.SearchAsync(spz)).Select(v => new PartnerVehicleHint
		{
			IDContact = v.IDContact,
			IDContactOwner = v.IDContactOwner,
			SPZ = v.SPZ,
			BrandName = v.BrandName,
			OwnerName = v.OwnerName,
			DriverName = v.DriverName,
		}));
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
		var vehicle = db["Vehicle"].Get(idContactVehicle) is { } row ? PartnerVehicleInfo.Fetch(db, row) : null;
		return Task.FromResult(vehicle == null ? null : new ContactVehicleInfo
		{
			IDContact = vehicle.IDContact,
			BrandName = vehicle.BrandName,
			OwnerName = vehicle.OwnerName,
			DriverName = vehicle.DriverName,
			DriverPhone = vehicle.DriverPhone,
		});
	}
}
