using AvalancheX.Tools;

namespace VECTONX.Library.Sale;

/// <summary>A web shop orders come from, with its logo (base64 image) or only its name.</summary>
public class WebShopEntry : DialEntry
{
	public string Logo { get; set; }
}
