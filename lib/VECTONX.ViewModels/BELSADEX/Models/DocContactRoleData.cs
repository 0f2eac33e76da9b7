namespace VECTONX.ViewModels.BELSADEX.Models;

/// <summary>The partner to become an order's customer.</summary>
public class DocContactRoleCustomerData
{
	public int IDContact { get; set; }
	public int IDContactType { get; set; }
	public string Name { get; set; }
}

/// <summary>The vehicle to become an order's vehicle, with its owner.</summary>
public class DocContactRoleVehicleData
{
	public int IDContact { get; set; }
	public string SPZ { get; set; }
	public int IDContactOwner { get; set; }
	public int IDContactTypeOwner { get; set; }
	public string OwnerName { get; set; }
}
