/*
 * Exposes the texts of the library's BELSADEX part. Each property asks the ResourceManager for the
 * string keyed by the property's own name, in the current UI culture, and gets null when no such
 * key exists.
 */
namespace BRATEREX.Library.BELSADEX.Properties;

/// <summary>Texts of the library's BELSADEX part (Resources.resx).</summary>
public static class Resources
{
	public static System.Resources.ResourceManager ResourceManager { get; } = new("BRATEREX.Library.BELSADEX.Properties.Resources", typeof(Resources).Assembly);

	public static string OrderOut_VehicleData => ResourceManager.GetString(nameof(OrderOut_VehicleData));
	public static string VehicleData_ContactName => ResourceManager.GetString(nameof(VehicleData_ContactName));
	public static string OrderOut_CustomerName => ResourceManager.GetString(nameof(OrderOut_CustomerName));
	public static string OrderOut_DocNote => ResourceManager.GetString(nameof(OrderOut_DocNote));
	public static string OrderOutFlow_WorkSourceCount => ResourceManager.GetString(nameof(OrderOutFlow_WorkSourceCount));
}
