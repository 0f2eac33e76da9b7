using AvalancheX.Tools;

namespace VECTONX.Library.Core;

public class CountryDialEntry : DialEntry
{
	/// <summary>The country's telephone prefix, e.g. "+420".</summary>
	public string PhonePrefix { get; set; }
}
