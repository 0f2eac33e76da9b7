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
}
