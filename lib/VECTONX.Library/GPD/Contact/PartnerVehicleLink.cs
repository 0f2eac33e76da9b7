using AvalancheX.Business;
using Server;

namespace VECTONX.Library.GPD.Contact;

/// <summary>Who owns (operates) a vehicle and who drives it.</summary>
public class PartnerVehicleLink : BusinessBase
{
	public int IDContactOwner { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public int IDContactTypeOwner { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public string OwnerName { get => GetProperty<string>(); set => SetProperty(value); }
	public string DriverName { get => GetProperty<string>(); set => SetProperty(value); }
	public string DriverPhone { get => GetProperty<string>(); set => SetProperty(value); }
	public string DriverEmail { get => GetProperty<string>(); set => SetProperty(value); }

	internal static readonly string[] Columns = typeof(PartnerVehicleLink).GetProperties().Where(p => p.DeclaringType == typeof(PartnerVehicleLink)).Select(p => p.Name).ToArray();

	/// <summary>Takes the link's columns of a vehicle row; the owner's name is the owner contact's, when there is one.</summary>
	internal void Load(Row vehicle)
	{
		LoadValues(vehicle.Where(v => Columns.Contains(v.Key)));
		var owner = Database.Current["Contact"].Get(IDContactOwner);
		if (owner != null) LoadValues(new Dictionary<string, object> { [nameof(OwnerName)] = owner.GetString("Name"), [nameof(IDContactTypeOwner)] = owner.GetInt("IDObjectType") });
		MarkOld();
	}

	internal IEnumerable<KeyValuePair<string, object>> Values => StoredValues.Where(v => Columns.Contains(v.Key));
}
