/*
 * Reads the view models' localized texts from the embedded resources under the manager's base
 * name, in the current UI culture.
 */
namespace VECTONX.ViewModels.BELSADEX.Properties;

/// <summary>Texts of the view models (Resources.resx).</summary>
public static class Resources
{
	private static readonly System.Resources.ResourceManager Manager = new("VECTONX.ViewModels.BELSADEX.Properties.Resources", typeof(Resources).Assembly);

	/// <summary>
	/// Gives null for a name with no entry in the resources.
	/// </summary>
	public static string Get(string name) => Manager.GetString(name);

	public static string ContactCompanyViewModel_VATNumVerify_Vies => Manager.GetString(nameof(ContactCompanyViewModel_VATNumVerify_Vies));
	public static string ContactCompanyViewModel_VATNumVerify_User => Manager.GetString(nameof(ContactCompanyViewModel_VATNumVerify_User));
	public static string OrderOutViewModel_OrderOutFlowStoreExternalCount => Manager.GetString(nameof(OrderOutViewModel_OrderOutFlowStoreExternalCount));
}
