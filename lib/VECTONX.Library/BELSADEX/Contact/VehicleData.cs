using Server;

namespace VECTONX.Library.BELSADEX.Contact;

/// <summary>The vehicle of an order: plate, model, driver, last known mileage and its date, inspection date.</summary>
public class VehicleData : StoredObject
{
	public string SPZ { get; private set; }
	public string FullModelName { get; private set; }
	public string ContactName { get; private set; }
	public string ContactPhone { get; private set; }
	public int KM { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public DateTime KMStateDate { get => GetProperty<DateTime>(); set => SetProperty(value); }
	public DateTime STKDate { get => GetProperty<DateTime>(); set => SetProperty(value); }

	/// <summary>What decides the rights to change the data: the order it belongs to.</summary>
	public AvalancheX.Business.BusinessBase Parent { get; set; }

	public override bool CanWriteProperty(string propertyName) => base.CanWriteProperty(propertyName) && Parent?.CanWriteProperty(propertyName) != false;

	/// <summary>Mirrors of the order's vehicle for callers that name it so.</summary>
	public string DriverName => ContactName;
	public string DriverPhone => ContactPhone;

	internal static VehicleData Get(int idVehicle)
	{
		var db = Database.Current;
		var row = db["Vehicle"].Get(idVehicle);
		if (row == null) return null;
		var data = new VehicleData
		{
			SPZ = row.GetString("SPZ"),
			FullModelName = string.Join(" ", new[] { db["VehicleBrandX"].Get(row.GetInt("IDVehicleBrand"))?.GetString("Name") ?? row.GetString("BrandName"),
				db["VehicleModelSerieX"].Get(row.GetInt("IDVehicleModelSerie"))?.GetString("Name") ?? row.GetString("ModelSerieName"),
				db["VehicleModelX"].Get(row.GetInt("IDVehicleModel"))?.GetString("Name") ?? row.GetString("Model") }
				.Where(s => !string.IsNullOrEmpty(s))),
			ContactName = row.GetString("DriverName"),
			ContactPhone = row.GetString("DriverPhone"),
		};
		data.Load(new Row { ["ID"] = row.ID, [nameof(KM)] = row.GetValueOrDefault("KMState"), [nameof(KMStateDate)] = row.GetValueOrDefault(nameof(KMStateDate)), [nameof(STKDate)] = row.GetValueOrDefault(nameof(STKDate)) });
		return data;
	}

	/// <summary>Writes the inspection date and mileage back to the vehicle.</summary>
	internal void Save()
	{
		var table = Database.Current["Vehicle"];
		var row = table.Get(StoredID);
		row["KMState"] = KM;
		row[nameof(KMStateDate)] = KMStateDate;
		row[nameof(STKDate)] = STKDate;
		table.Update(row);
		MarkOld();
	}
}
