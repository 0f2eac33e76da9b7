/*
 * Exposes the library's general texts the same way: each property reads the string whose key is
 * its own name through one shared ResourceManager.
 */
namespace BRATEREX.Library.Properties;

/// <summary>Texts of the library (Resources.resx).</summary>
public static class Resources
{
	/// <summary>
	/// The base name must match the embedded resource's manifest name, or every lookup throws
	/// MissingManifestResourceException. This manager is also handed to the
	/// ResourceManagerEnumerator at registration.
	/// </summary>
	public static System.Resources.ResourceManager ResourceManager { get; } = new("BRATEREX.Library.Properties.Resources", typeof(Resources).Assembly);

	public static string ContactVehicleRegisterItem_Name => ResourceManager.GetString(nameof(ContactVehicleRegisterItem_Name));
	public static string ContactVehicleRegisterItem_Value => ResourceManager.GetString(nameof(ContactVehicleRegisterItem_Value));
	public static string DocInfo_Number => ResourceManager.GetString(nameof(DocInfo_Number));
	public static string DocDate_DocDate => ResourceManager.GetString(nameof(DocDate_DocDate));
	public static string DocData_CreateUserName => ResourceManager.GetString(nameof(DocData_CreateUserName));
	public static string OrderOut_DeliveryDate => ResourceManager.GetString(nameof(OrderOut_DeliveryDate));
	public static string OrderOut_ReceivedNumber => ResourceManager.GetString(nameof(OrderOut_ReceivedNumber));
	public static string Doc_NoteInternal => ResourceManager.GetString(nameof(Doc_NoteInternal));
}
