using AvalancheX.Business;
using Server;

namespace VECTONX.Library.Core;

/// <summary>The verification of a company's VAT number: whether it is verified and whether its payer is unreliable.</summary>
public class ContactVATNumCountry : BusinessBase
{
	/// <summary>How a VAT number is verified: by the VAT register (VIES) or confirmed by the user.</summary>
	public enum VerifyMode { RequestVIES, RequestUser }

	public bool IsVerified { get => GetProperty<bool>(); set => SetProperty(value); }
	public bool IsUnreliable { get => GetProperty<bool>(); set => SetProperty(value); }

	internal void Load(Row row)
	{
		LoadValues(new Dictionary<string, object> { [nameof(IsVerified)] = row.GetBool("VATNumIsVerified"), [nameof(IsUnreliable)] = row.GetBool("VATNumIsUnreliable") });
		MarkOld();
	}

	internal IEnumerable<KeyValuePair<string, object>> Values => new Dictionary<string, object> { ["VATNumIsVerified"] = IsVerified, ["VATNumIsUnreliable"] = IsUnreliable };
}
