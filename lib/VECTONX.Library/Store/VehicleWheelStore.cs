/*
 * Builds a read-only record of a stored wheel set by joining its row with the vehicle it belongs
 * to, and with code tables and other rows that supply names. Fetch is the only place values are
 * set, since every setter is private. Season, disc type and location stay raw keys or codes, and
 * VehicleWheelStoreViewModel turns them into text.
 */
using AvalancheX.Business;
using Server;

namespace VECTONX.Library.Store;

/// <summary>A stored wheel set of a vehicle, with the vehicle's data.</summary>
public class VehicleWheelStore : BusinessBase
{
	/// <summary>
	/// ID is the store row's key; IDVehicle is the vehicle's key, which the vehicle editor command
	/// opens.
	/// </summary>
	public int ID { get; private set; }
	public int IDVehicle { get; private set; }
	public string VehicleSPZ { get; private set; }
	public string VehicleOwnerName { get; private set; }
	public string VehicleDriverName { get; private set; }
	public string VehicleBrand { get; private set; }
	public string VehicleModelSerie { get; private set; }
	public string VehicleModel { get; private set; }
	public int VehicleKMState { get; private set; }
	public int IDDoc { get; private set; }
	public string DocNumber { get; private set; }
	public DateTime StoreDate { get; private set; }
	public decimal AmountFree { get; private set; }
	public string PneuDimension { get; private set; }
	public string PneuBrandModel { get; private set; }
	public int IDSeason { get; private set; }
	public string DiscTypeCode { get; private set; }
	public decimal TreadDepth { get; private set; }
	public bool HasWheelCover { get; private set; }
	public string PneuDescription { get; private set; }
	public string DiscDescription { get; private set; }
	public int IDContactLocation { get; private set; }

	/// <summary>Reads a stored set with its vehicle, the vehicle's owner and driver and the storing order.</summary>
	internal static VehicleWheelStore Fetch(Database db, Row row)
	{
		// A missing vehicle is replaced by an empty Row, so the vehicle lookups below still run
		// without null checks of their own.
		var vehicle = db["Vehicle"].Get(row.GetInt("IDVehicle")) ?? new Row();
		var item = new VehicleWheelStore
		{
			ID = row.ID,
			IDVehicle = row.GetInt("IDVehicle"),
			VehicleSPZ = vehicle.GetString("SPZ"),
			VehicleOwnerName = db["Contact"].Get(vehicle.GetInt("IDContactOwner"))?.GetString("Name"),
			VehicleDriverName = vehicle.GetString("DriverName"),
			VehicleBrand = db["VehicleBrandX"].Get(vehicle.GetInt("IDVehicleBrand"))?.GetString("Name"),
			VehicleModelSerie = db["VehicleModelSerieX"].Get(vehicle.GetInt("IDVehicleModelSerie"))?.GetString("Name"),
			VehicleModel = db["VehicleModelX"].Get(vehicle.GetInt("IDVehicleModel"))?.GetString("Name") ?? vehicle.GetString("Model"),
			VehicleKMState = vehicle.GetInt("KMState"),
			IDDoc = row.GetInt("IDDoc"),
			DocNumber = db["Doc"].Get(row.GetInt("IDDoc"))?.GetString("DocNumber"),
			StoreDate = row.GetDateTime("StoreDate"),
			AmountFree = row.GetDecimal("AmountFree"),
			PneuDimension = row.GetString("PneuDimension"),
			PneuBrandModel = row.GetString("PneuBrandModel"),
			IDSeason = row.GetInt("IDSeason"),
			DiscTypeCode = row.GetString("DiscTypeCode"),
			TreadDepth = row.GetDecimal("TreadDepth"),
			HasWheelCover = row.GetBool("HasWheelCover"),
			PneuDescription = row.GetString("PneuDescription"),
			DiscDescription = row.GetString("DiscDescription"),
			IDContactLocation = row.GetInt("IDContactLocation"),
			IsReadOnly = true,
		};
		item.MarkOld();
		return item;
	}
}
