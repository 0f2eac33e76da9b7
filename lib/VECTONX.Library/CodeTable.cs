using AvalancheX.Business;
using AvalancheX.Tools;
using Server;

namespace VECTONX.Library;

/// <summary>Reads the entries of a server code table into typed dial entries (columns fill the properties of the same name).</summary>
public static class CodeTable
{
	public static Task<List<T>> GetAsync<T>(string table, Func<Row, bool> where = null) where T : DialEntry, new() =>
		Task.FromResult(Database.Current[table].Rows.Where(where ?? (_ => true)).Select(Fill<T>).ToList());

	private static T Fill<T>(Row row) where T : DialEntry, new()
	{
		var entry = new T();
		foreach (var property in typeof(T).GetProperties().Where(p => p.CanWrite && row.ContainsKey(p.Name)))
			property.SetValue(entry, typeof(ValueConverter).GetMethod(nameof(ValueConverter.To)).MakeGenericMethod(property.PropertyType).Invoke(null, new[] { row[property.Name] }));
		entry.DisplayText ??= entry.Name;
		return entry;
	}
}
