/*
 * Models a vehicle contact whose properties live in the base class's property store. GetProperty
 * gets MinValue as the default for numbers, which ValidateProperty and readers take as no value.
 * The vehicle register's record is fetched on request through Registers and kept once loaded.
 */
using Server;

namespace VECTONX.Library.Contact;

/// <summary>A vehicle: its identity, make, engine, dates, mileage and tyre sizes.</summary>
public class ContactVehicle : Core.Contact
{
	public string SPZ { get => GetProperty<string>(); set => SetProperty(value); }
	public int IDRegistrationCountry { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public string VIN { get => GetProperty<string>(); set => SetProperty(value); }
	public int ManufactureYear { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public int IDVehicleKind { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public int IDVehicleBodywork { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public int IDVehicleBrand { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public string BrandName { get => GetProperty<string>(); set => SetProperty(value); }
	public int IDVehicleModelSerie { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public string ModelSerieName { get => GetProperty<string>(); set => SetProperty(value); }
	public int IDVehicleModel { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public string Model { get => GetProperty<string>(); set => SetProperty(value); }
	public int EngineMaxPower { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public int EngineStrokeVolume { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public string EngineType { get => GetProperty<string>(); set => SetProperty(value); }
	public int IDVehicleFuel { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public DateTime DateRegistration { get => GetProperty<DateTime>(); set => SetProperty(value); }
	public DateTime STKDate { get => GetProperty<DateTime>(); set => SetProperty(value); }
	public int KMState { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public DateTime KMStateDate { get => GetProperty<DateTime>(); set => SetProperty(value); }
	public decimal TyreRimDimensionSummer { get => GetProperty(decimal.MinValue); set => SetProperty(value); }
	public decimal TyreRimDimensionWinter { get => GetProperty(decimal.MinValue); set => SetProperty(value); }

	/// <summary>What the vehicle register records for this vehicle; loaded on demand.</summary>
	public ContactVehicleRegisterText ContactVehicleRegister { get; private set; }

	/// <summary>A blank vehicle, so a form can show before a vehicle is chosen.</summary>
	public static ContactVehicle Empty() => new();

	/// <summary>Loads the vehicle register's record of this vehicle (by VIN, else by plate), once.</summary>
	public async Task EnsureContactTextCollectionLoadedAsync()
	{
		// Once loaded, the record is kept, so later calls do not fetch again even if SPZ or VIN
		// changes.
		if (ContactVehicleRegister != null) return;
		// Both plate and VIN are passed; Registers returns the record's date and its name-value
		// pairs.
		var (date, items) = await Registers.GetVehicleAsync(SPZ, VIN);
		// The pairs are copied into a list of ContactVehicleRegisterItem, so the record does not
		// depend on the returned sequence.
		ContactVehicleRegister = new ContactVehicleRegisterText(new ContactVehicleRegisterData(date, items.Select(i => new ContactVehicleRegisterItem(i.Name, i.Value)).ToList()));
	}

	/// <summary>
	/// Runs per property. SPZ fails when null, empty or whitespace. KMState fails only when set and
	/// negative, so int.MinValue (unset) and 0 pass while -5 fails. Other properties yield no
	/// errors here.
	/// </summary>
	protected override IEnumerable<string> ValidateProperty(string propertyName)
	{
		if (propertyName == nameof(SPZ) && string.IsNullOrWhiteSpace(SPZ)) yield return $"{GetFriendlyName(nameof(SPZ))} is required.";
		if (propertyName == nameof(KMState) && KMState != int.MinValue && KMState < 0) yield return $"{GetFriendlyName(nameof(KMState))} cannot be below 0.";
	}
}

/// <summary>
/// Records compare by value, but the item list is compared by reference, so two register records
/// are equal only with the same date and the same list instance.
/// </summary>
public record ContactVehicleRegisterText(ContactVehicleRegisterData Data);
public record ContactVehicleRegisterData(DateTime Date, IReadOnlyList<ContactVehicleRegisterItem> Items);
public record ContactVehicleRegisterItem(string Name, string Value);
