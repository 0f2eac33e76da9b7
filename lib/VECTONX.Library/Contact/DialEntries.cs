/*
 * Declares dial entry types; the vehicle model serie and model entries also carry the ID of their
 * brand or model serie.
 */
using AvalancheX.Tools;

namespace VECTONX.Library.Contact;

public class VehicleKindDialEntry : DialEntry { }

public class VehicleModelSerieDialEntry : DialEntry
{
	public int IDVehicleBrand { get; set; }
}

public class VehicleModelDialEntry : DialEntry
{
	public int IDVehicleModelSerie { get; set; }
}

public class WorkSourceTypeEntry : DialEntry { }

public class WorkTypeEntry : DialEntry { }
