// Stand-in for the AvalancheX framework: its own texts.
namespace AvalancheX.WasmClient.Properties;

public static class Resources
{
	private static readonly System.Resources.ResourceManager Manager = new("AvalancheX.WasmClient.Properties.Resources", typeof(Resources).Assembly);

	public static string DxGrid_FilterMenu_Blanks => Manager.GetString(nameof(DxGrid_FilterMenu_Blanks));
	public static string Accept => Manager.GetString(nameof(Accept));
	public static string Cancel => Manager.GetString(nameof(Cancel));
}
