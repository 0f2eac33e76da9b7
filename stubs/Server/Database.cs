// Stand-in for the application server and its database: in-memory tables of rows keyed by int ID,
// copied in and out, seeded at start from a JSON data file (seed.json holds the code tables).
using System.Collections.Concurrent;
using System.Globalization;
using System.Text.Json;

namespace Server;

/// <summary>One row of a table: column name to value (int, decimal, string, bool, DateTime or null).</summary>
public sealed class Row : Dictionary<string, object>
{
	public Row() : base(StringComparer.OrdinalIgnoreCase) { }
	public Row(IDictionary<string, object> values) : base(values, StringComparer.OrdinalIgnoreCase) { }

	public int ID { get => GetInt("ID"); set => this["ID"] = value; }

	public int GetInt(string name) => TryGetValue(name, out var v) && v != null ? Convert.ToInt32(v, CultureInfo.InvariantCulture) : int.MinValue;
	public decimal GetDecimal(string name) => TryGetValue(name, out var v) && v != null ? Convert.ToDecimal(v, CultureInfo.InvariantCulture) : decimal.MinValue;
	public string GetString(string name) => TryGetValue(name, out var v) && v != null ? Convert.ToString(v, CultureInfo.InvariantCulture) : null;
	public bool GetBool(string name) => TryGetValue(name, out var v) && v != null && Convert.ToBoolean(v, CultureInfo.InvariantCulture);
	public DateTime GetDateTime(string name) => TryGetValue(name, out var v) && v != null
		? v as DateTime? ?? DateTime.Parse(Convert.ToString(v, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)
		: DateTime.MinValue;

	public Row Copy() => new(this);
}

/// <summary>A table of rows keyed by ID; rows are copied on the way in and out.</summary>
public sealed class Table
{
	private readonly SortedDictionary<int, Row> _rows = new();
	private int _lastID;

	public string Name { get; }
	public Table(string name) => Name = name;

	public IReadOnlyList<Row> Rows { get { lock (_rows) return _rows.Values.Select(r => r.Copy()).ToList(); } }

	public Row Get(int id) { lock (_rows) return _rows.TryGetValue(id, out var r) ? r.Copy() : null; }

	/// <summary>Stores a new row; an ID is allocated when the row has none (or int.MinValue). Returns the ID.</summary>
	public int Insert(Row row)
	{
		lock (_rows)
		{
			int id = row.ID != int.MinValue ? row.ID : _lastID + 1;
			if (_rows.ContainsKey(id)) throw new InvalidOperationException($"{Name}: row {id} exists already.");
			_lastID = Math.Max(_lastID, id);
			var copy = row.Copy();
			copy.ID = id;
			_rows[id] = copy;
			return id;
		}
	}

	public void Update(Row row)
	{
		lock (_rows)
		{
			if (!_rows.ContainsKey(row.ID)) throw new KeyNotFoundException($"{Name}: row {row.ID} does not exist.");
			_rows[row.ID] = row.Copy();
		}
	}

	public bool Delete(int id) { lock (_rows) return _rows.Remove(id); }
}

/// <summary>The server's tables by name; a table that was never seeded starts empty.</summary>
public sealed class Database
{
	private readonly ConcurrentDictionary<string, Table> _tables = new(StringComparer.OrdinalIgnoreCase);

	/// <summary>The database the business objects talk to; set once at start.</summary>
	public static Database Current { get; set; } = new();

	public Table this[string name] => _tables.GetOrAdd(name, n => new Table(n));

	/// <summary>Reads a data file of the form { "Table": [ { "ID": 1, ... }, ... ], ... }.</summary>
	public static Database Load(string path)
	{
		var db = new Database();
		using var doc = JsonDocument.Parse(File.ReadAllText(path));
		foreach (var table in doc.RootElement.EnumerateObject())
		{
			foreach (var item in table.Value.EnumerateArray())
			{
				var row = new Row();
				foreach (var p in item.EnumerateObject()) row[p.Name] = ToValue(p.Value);
				db[table.Name].Insert(row);
			}
		}
		return db;
	}

	private static object ToValue(JsonElement e) => e.ValueKind switch
	{
		JsonValueKind.Number => e.TryGetInt32(out int i) ? i : e.GetDecimal(),
		JsonValueKind.True => true,
		JsonValueKind.False => false,
		JsonValueKind.String => e.GetString(),
		JsonValueKind.Array => e.EnumerateArray().Select(ToValue).ToArray(),
		_ => null,
	};
}
