/*
 * Backs the company form with legal form and country lists, and with a command that verifies the
 * VAT number either against the VAT register or on the user's word. The country list must be
 * loaded by InitializeAsync before verification can run, because the country code comes from it.
 */
using AvalancheX;
using AvalancheX.Client;
using AvalancheX.Client.Components;
using AvalancheX.Tools;
using Server;
using VECTONX.Library;
using VECTONX.Library.Core;

namespace VECTONX.ViewModels.BELSADEX.Core;

/// <summary>The company form's code lists and the verification of its VAT number.</summary>
public class ContactCompanyViewModel : ViewModelBase<ContactCompany>
{
	private const int Slovakia = 185;
	private List<CountryDialEntry> _countryDial = new();

	public ContactCompanyViewModel()
	{
		// Enabled only for a VerifyMode parameter, a writable and non-blank NumTax and a country
		// with a known code; before InitializeAsync the country list is empty, so the command
		// stays disabled.
		VATNumVerifyCommand = CreateCommand("Verify", p => VerifyAsync((ContactVATNumCountry.VerifyMode)p),
			p => p is ContactVATNumCountry.VerifyMode && Model?.CanWriteProperty(nameof(Contact.NumTax)) == true && !string.IsNullOrWhiteSpace(Model.NumTax) && CountryCode != null);
	}

	public IEnumerable<DialEntry> LegalFormDial { get; private set; } = Array.Empty<DialEntry>();
	public IEnumerable<DialEntry> CountryDial => _countryDial;

	/// <summary>Verifies the VAT number: by the VAT register (VIES), or as confirmed by the user.</summary>
	public AsyncCommand VATNumVerifyCommand { get; }

	private string CountryCode => _countryDial.FirstOrDefault(c => c.ID == Model?.IDCountry)?.Code;

	public override async Task InitializeAsync(ParameterMap parameters)
	{
		LegalFormDial = await CodeTable.GetAsync<DialEntry>("LegalFormX");
		_countryDial = await CodeTable.GetAsync<CountryDialEntry>("CountryX");
	}

	private async Task VerifyAsync(ContactVATNumCountry.VerifyMode mode)
	{
		if (mode == ContactVATNumCountry.VerifyMode.RequestUser)
		{
			Model.VATNumData.IsVerified = true;
			return;
		}
		var code = CountryCode;
		var number = Model.NumTax.Trim();
		// A country prefix already typed is removed, ignoring case: with code "XX", " xx123 "
		// trims to "xx123" and becomes "123".
		if (number.StartsWith(code, StringComparison.OrdinalIgnoreCase)) number = number[code.Length..];
		var (isValid, isUnreliable) = await Registers.CheckVatNumberAsync(code, number);
		Model.VATNumData.IsVerified = isValid;
		Model.VATNumData.IsUnreliable = isUnreliable;
		// Only a valid number of a Slovak company is copied into NumVATSK, with the country code
		// put back in front.
		if (isValid && Model.IDCountry == Slovakia) Model.NumVATSK = code + number;
	}
}
