using AvalancheX.Business;

namespace VECTONX.Library.Core;

/// <summary>A contact: a company, a person or a vehicle.</summary>
public abstract class Contact : BusinessBase
{
	public int IDContact => GetProperty(int.MinValue, "ID");
	public string Note { get => GetProperty<string>(); set => SetProperty(value); }

	/// <summary>The stored values of the properties this type declares, for a row of the server's tables.</summary>
	protected Server.Row ToRow() => new(StoredValues.Where(v => GetType().GetProperty(v.Key) != null || v.Key == "ID").ToDictionary(v => v.Key, v => v.Value));
}
