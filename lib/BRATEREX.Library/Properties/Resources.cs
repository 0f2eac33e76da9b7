namespace BRATEREX.Library.Properties;

/// <summary>Texts of the library (Resources.resx).</summary>
public static class Resources
{
	private static readonly System.Resources.ResourceManager Manager = new("BRATEREX.Library.Properties.Resources", typeof(Resources).Assembly);

	public static string ContactVehicleRegisterItem_Name => Manager.GetString(nameof(ContactVehicleRegisterItem_Name));
	public static string ContactVehicleRegisterItem_Value => Manager.GetString(nameof(ContactVehicleRegisterItem_Value));
}
