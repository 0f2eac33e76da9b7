/*
 * Builds the rows of the vehicle lists from Database.Current. Fetch flattens a Vehicle row, its
 * owner and driver link, its stored wheels and its orders into a read-only item. The collection
 * picks vehicles by ID list and owner, or by plate search. The full edit record and the wheel
 * store load only on request and are cached on the item.
 */
using AvalancheX.Business;
using Server;
using VECTONX.Library.Store;

namespace VECTONX.Library.GPD.Contact;

/// <summary>A vehicle as a row of the vehicle lists: the vehicle, its owner and driver, stored wheels and last order.</summary>
public class PartnerVehicleInfo : BusinessBase
{
	/// <summary>
	/// Cache for EnsureVehicleWheelStoreCollectionLoaded; null until first requested.
	/// </summary>
	private VehicleWheelStoreCollection _vehicleWheelStoreCollection;

	public int IDContact { get; private set; }
	public string SPZ { get; private set; }
	public string VIN { get; private set; }
	public int IDVehicleKind { get; private set; }
	public string BrandName { get; private set; }
	public string ModelSerie { get; private set; }
	public int IDContactOwner { get; private set; }
	public int IDContactTypeOwner { get; private set; }
	public string OwnerName { get; private set; }
	public string DriverName { get; private set; }
	public string DriverPhone { get; private set; }
	public string DriverEmail { get; private set; }
	public int KMState { get; private set; }
	public int VehicleStoredCount { get; private set; }
	public DateTime VehicleStoredDate { get; private set; }
	public DateTime STKDate { get; private set; }
	public DateTime LastOrderOutDate { get; private set; }

	/// <summary>The vehicle's edit record, once loaded.</summary>
	public PartnerVehicleEdit Partner { get; set; }

	/// <summary>
	/// Loads the edit record by the vehicle's ID on the first call and returns the cached one
	/// afterwards; setting Partner to null makes the next call load again.
	/// </summary>
	public async Task<PartnerVehicleEdit> EnsurePartnerLoadedAsync() => Partner ??= await PartnerVehicleEdit.GetAsync(IDContact);

	/// <summary>
	/// Returns the same cached edit record, typed as ContactVehicle.
	/// </summary>
	public async Task<VECTONX.Library.Contact.ContactVehicle> EnsureContactLoaded() => await EnsurePartnerLoadedAsync();

	public async Task<VehicleWheelStoreCollection> EnsureVehicleWheelStoreCollectionLoaded() =>
		_vehicleWheelStoreCollection ??= await VehicleWheelStoreCollection.GetByVehicleAsync(IDContact);

	internal static PartnerVehicleInfo Fetch(Database db, Row vehicle)
	{
		// PartnerVehicleLink reads the owner and driver fields from the vehicle row.
		var link = new PartnerVehicleLink();
		link.Load(vehicle);
		var stored = db["VehicleWheelStore"].Rows.Where(r => r.GetInt("IDVehicle") == vehicle.ID).ToList();
		var orders = db["Doc"].Rows.Where(r => r.GetInt("IDContactVehicle") == vehicle.ID).ToList();
		// Brand and model serie take the dial row's name, else the text stored on the vehicle.
		// Only wheel rows with AmountFree above 0 count as stored. With no wheel rows or no
		// orders, DefaultIfEmpty makes the date DateTime.MinValue instead of letting Max throw.
		var item = new PartnerVehicleInfo
		{
			IDContact = vehicle.ID,
			SPZ = vehicle.GetString("SPZ"),
			VIN = vehicle.GetString("VIN"),
			IDVehicleKind = vehicle.GetInt("IDVehicleKind"),
			BrandName = db["VehicleBrandX"].Get(vehicle.GetInt("IDVehicleBrand"))?.GetString("Name") ?? vehicle.GetString("BrandName"),
			ModelSerie = db["VehicleModelSerieX"].Get(vehicle.GetInt("IDVehicleModelSerie"))?.GetString("Name") ?? vehicle.GetString("ModelSerieName"),
			IDContactOwner = link.IDContactOwner,
			IDContactTypeOwner = link.IDContactTypeOwner,
			OwnerName = link.OwnerName,
			DriverName = link.DriverName,
			DriverPhone = link.DriverPhone,
			DriverEmail = link.DriverEmail,
			KMState = vehicle.GetInt("KMState"),
			VehicleStoredCount = stored.Count(r => r.GetDecimal("AmountFree") > 0),
			VehicleStoredDate = stored.Select(r => r.GetDateTime("StoreDate")).DefaultIfEmpty().Max(),
			STKDate = vehicle.GetDateTime("STKDate"),
			LastOrderOutDate = orders.Select(r => r.GetDateTime("DocDate")).DefaultIfEmpty().Max(),
			IsReadOnly = true,
		};
		item.MarkOld();
		return item;
	}
}

public class PartnerVehicleInfoCollection : BusinessListBase<PartnerVehicleInfo>
{
	private PartnerVehicleInfoCollection(IEnumerable<PartnerVehicleInfo> items) : base(items) => IsReadOnly = true;

	/// <summary>The rows of these vehicles, of that owner when one is given (int.MinValue: any owner).</summary>
	public static Task<PartnerVehicleInfoCollection> GetAsync(int[] idContactList, int idContactOwner)
	{
		var db = Database.Current;
		// IDs with no Vehicle row are skipped, results follow the list's order, and a repeated ID
		// yields a repeated row. The owner filter runs after Fetch, so vehicles of other owners
		// are still fetched.
		var rows = idContactList.Select(id => db["Vehicle"].Get(id)).Where(r => r != null)
			.Select(r => PartnerVehicleInfo.Fetch(db, r))
			.Where(i => idContactOwner == int.MinValue || i.IDContactOwner == idContactOwner);
		return Task.FromResult(new PartnerVehicleInfoCollection(rows));
	}

	/// <summary>The vehicles whose plate contains the text (spaces and case ignored); all vehicles for an empty text.</summary>
	public static Task<PartnerVehicleInfoCollection> SearchAsync(string text)
	{
		var db = Database.Current;
		// Rows are sorted by plate with the default string comparison before they are fetched.
		var rows = db["Vehicle"].Rows.Where(r => TextSearch.Contains(r.GetString("SPZ"), text))
			.OrderBy(r => r.GetString("SPZ")).Select(r => PartnerVehicleInfo.Fetch(db, r));
		return Task.FromResult(new PartnerVehicleInfoCollection(rows));
	}
}
