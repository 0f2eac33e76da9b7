using AvalancheX.Tools;

namespace VECTONX.Library.Sale;

/// <summary>A currency with its symbol and its rate to the catalogue's currency.</summary>
public class CurrencyEntry : DialEntry
{
	public string SG { get; set; }
	public decimal Rate { get; set; }
}
