using Server;

namespace VECTONX.Library.GPD.Contact;

/// <summary>A vehicle as its editor and its info panel show it: the vehicle, its owner and driver, its order history.</summary>
public class PartnerVehicleEdit : VECTONX.Library.Contact.ContactVehicle
{
	private PartnerVehicleEdit()
	{
		PartnerVehicleLink.PropertyChanged += (_, _) =>
		{
			IsDirty = true;
			OnPropertyChanged(nameof(PartnerVehicleLink));
		};
	}

	public PartnerVehicleLink PartnerVehicleLink { get; } = new();
	public PartnerVehicleFlowItemInfoCollection PartnerVehicleFlowItemInfoCollection { get; private set; } = PartnerVehicleFlowItemInfoCollection.Empty();

	/// <summary>A new vehicle with its plate and owner.</summary>
	public static PartnerVehicleEdit New(string spz, int idContactOwner, int idContactTypeOwner, string ownerName)
	{
		var vehicle = new PartnerVehicleEdit();
		vehicle.SPZ = spz;
		vehicle.PartnerVehicleLink.IDContactOwner = idContactOwner;
		vehicle.PartnerVehicleLink.IDContactTypeOwner = idContactTypeOwner;
		vehicle.PartnerVehicleLink.OwnerName = ownerName;
		vehicle.CheckRules();
		return vehicle;
	}

	public static async Task<PartnerVehicleEdit> GetAsync(int idContact)
	{
		var row = Database.Current["Vehicle"].Get(idContact) ?? throw new KeyNotFoundException($"Vehicle {idContact} does not exist.");
		var vehicle = new PartnerVehicleEdit();
		vehicle.LoadValues(row.Where(v => !PartnerVehicleLink.Columns.Contains(v.Key)));
		vehicle.PartnerVehicleLink.Load(row);
		vehicle.PartnerVehicleFlowItemInfoCollection = await PartnerVehicleFlowItemInfoCollection.GetAsync(idContact);
		vehicle.MarkOld();
		vehicle.CheckRules();
		return vehicle;
	}

	/// <summary>Stores the vehicle with its owner and driver; a new vehicle gets its ID.</summary>
	public Task<PartnerVehicleEdit> SaveAsync()
	{
		var row = ToRow();
		foreach (var (name, value) in PartnerVehicleLink.Values) row[name] = value;
		Store(Database.Current["Vehicle"], row);
		return Task.FromResult(this);
	}
}
