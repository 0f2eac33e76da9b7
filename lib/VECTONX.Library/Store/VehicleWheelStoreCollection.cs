using AvalancheX.Business;
using Server;

namespace VECTONX.Library.Store;

public class VehicleWheelStoreCollection : BusinessListBase<VehicleWheelStore>
{
	private VehicleWheelStoreCollection(IEnumerable<VehicleWheelStore> items) : base(items) => IsReadOnly = true;

	public static VehicleWheelStoreCollection Empty() => new(Enumerable.Empty<VehicleWheelStore>());

	/// <summary>The stored sets that match the browser's filter: plate and owner name contain the
	/// filter texts (case and spaces ignored), tread depth below the limit when one is set.</summary>
	public static Task<VehicleWheelStoreCollection> GetAsync(VehicleWheelStoreBrowser filter)
	{
		var db = Database.Current;
		var items = db["VehicleWheelStore"].Rows.Select(r => VehicleWheelStore.Fetch(db, r))
			.Where(i => TextSearch.Contains(i.VehicleSPZ, filter.SPZFilter)
				&& TextSearch.Contains(i.VehicleOwnerName, filter.VehicleOwnerName)
				&& (filter.TreadDepthLessThen == int.MinValue || i.TreadDepth != decimal.MinValue && i.TreadDepth < filter.TreadDepthLessThen))
			.OrderBy(i => i.VehicleSPZ).ThenBy(i => i.StoreDate);
		return Task.FromResult(new VehicleWheelStoreCollection(items));
	}

	/// <summary>The stored sets of one vehicle, newest first.</summary>
	public static Task<VehicleWheelStoreCollection> GetByVehicleAsync(int idVehicle)
	{
		var db = Database.Current;
		var items = db["VehicleWheelStore"].Rows.Where(r => r.GetInt("IDVehicle") == idVehicle)
			.Select(r => VehicleWheelStore.Fetch(db, r)).OrderByDescending(i => i.StoreDate);
		return Task.FromResult(new VehicleWheelStoreCollection(items));
	}

	/// <summary>The stored sets of one vehicle in the owner's (tenant's) branch; the stand-in server keeps one tenant.</summary>
	public static Task<VehicleWheelStoreCollection> GetAsync(int idOwner, int idBranch, int idContactVehicle) => GetByVehicleAsync(idContactVehicle);

	/// <summary>The sets still in store, one per line: location, dimension, amount.</summary>
	public string GetStoreLocationSummary() => GetStoreLocationSummary(int.MaxValue);

	/// <summary>The first count of the sets still in store, one per line.</summary>
	public string GetStoreLocationSummary(int count) => string.Join(Environment.NewLine, this.Where(i => i.AmountFree > 0).Take(count)
		.Select(i => $"{Database.Current["ContactLocationX"].Get(i.IDContactLocation)?.GetString("Code")}: {i.PneuDimension}: {i.AmountFree:N0}x"));
}
