using AvalancheX.Business;

namespace VECTONX.Library.GPD.Contact;

/// <summary>A workplace: the work it takes, for which vehicle kinds, up to which tyre size, booked how many days ahead.</summary>
public class VehicleWorkPlaceEdit : BusinessBase
{
	public string Name { get => GetProperty<string>(); set => SetProperty(value); }
	public int IDWorkSourceType { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public int ReservationWorkDaysDelay { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public int MaxTyreDimension { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public int[] IDWorkTypeList { get => GetProperty(Array.Empty<int>()); set => SetProperty(value); }
	public int[] IDVehicleKindList { get => GetProperty(Array.Empty<int>()); set => SetProperty(value); }

	public static VehicleWorkPlaceEdit New() => new();

	protected override IEnumerable<string> ValidateProperty(string propertyName)
	{
		if (propertyName == nameof(Name) && string.IsNullOrWhiteSpace(Name)) yield return $"{GetFriendlyName(nameof(Name))} is required.";
	}
}
