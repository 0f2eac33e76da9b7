// Stand-in for the outside registers: small lookups over their own seed tables.
namespace Server;

public static class Registers
{
	/// <summary>Vehicle register: the attributes recorded for a VIN, or else for a plate (spaces and case
	/// ignored), read at this moment; none when the register does not know the vehicle.</summary>
	public static Task<(DateTime Date, IReadOnlyList<(string Name, string Value)> Items)> GetVehicleAsync(string spz, string vin)
	{
		static string Key(string s) => (s ?? string.Empty).Replace(" ", string.Empty).ToUpperInvariant();
		var rows = Database.Current["VehicleRegister"].Rows;
		var found = !string.IsNullOrWhiteSpace(vin) ? rows.Where(r => Key(r.GetString("VIN")) == Key(vin)).ToList() : new List<Row>();
		if (found.Count == 0 && !string.IsNullOrWhiteSpace(spz)) found = rows.Where(r => Key(r.GetString("SPZ")) == Key(spz)).ToList();
		IReadOnlyList<(string, string)> items = found.Select(r => (r.GetString("Name"), r.GetString("Value"))).ToList();
		return Task.FromResult((DateTime.Now, items));
	}

	/// <summary>Company register: the registered data of the company with that company number, or null.</summary>
	public static Task<Row> GetCompanyAsync(string numID) =>
		Task.FromResult(Database.Current["CompanyRegister"].Rows.FirstOrDefault(r => r.GetString("NumID") == numID?.Trim()));

	/// <summary>VAT number check (VIES): whether the VAT number is registered in that country (two-letter code),
	/// and whether its payer is listed as unreliable.</summary>
	public static Task<(bool IsValid, bool IsUnreliable)> CheckVatNumberAsync(string countryCode, string vatNumber)
	{
		var row = Database.Current["VatRegister"].Rows.FirstOrDefault(r =>
			r.GetString("CountryCode") == countryCode && r.GetString("VatNumber") == vatNumber?.Replace(" ", string.Empty));
		return Task.FromResult((row != null, row?.GetBool("IsUnreliable") == true));
	}

	/// <summary>Region by ZIP: the region of the longest ZIP prefix listed for the country, or null.</summary>
	public static Task<string> GetRegionAsync(int idCountry, string zip)
	{
		var key = (zip ?? string.Empty).Replace(" ", string.Empty);
		var row = Database.Current["ZipRegion"].Rows
			.Where(r => r.GetInt("IDCountry") == idCountry && key.Length > 0 && key.StartsWith(r.GetString("ZipPrefix")))
			.OrderByDescending(r => r.GetString("ZipPrefix").Length).FirstOrDefault();
		return Task.FromResult(row?.GetString("Region"));
	}
}
