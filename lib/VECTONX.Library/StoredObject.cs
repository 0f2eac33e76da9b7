using AvalancheX.Business;
using Server;

namespace VECTONX.Library;

/// <summary>A business object kept as one row of a server table: its declared properties are the row's columns.</summary>
public abstract class StoredObject : BusinessBase
{
	protected int StoredID => GetProperty(int.MinValue, "ID");

	/// <summary>The stored values of the properties this type declares, with the row's ID.</summary>
	protected internal virtual Row ToRow() => new(StoredValues.Where(v => GetType().GetProperty(v.Key) != null || v.Key == "ID").ToDictionary(v => v.Key, v => v.Value));

	/// <summary>Takes the stored values of a row as the object's own.</summary>
	protected internal void Load(Row row)
	{
		LoadValues(row);
		MarkOld();
		CheckRules();
	}

	/// <summary>Stores the object's row in the table.</summary>
	protected internal void Save(Table table) => Store(table, ToRow());

	/// <summary>Stores the row in the table: a new object is inserted and gets its ID, a stored one is updated.</summary>
	protected void Store(Table table, Row row)
	{
		if (IsNew) LoadValues(new Dictionary<string, object> { ["ID"] = table.Insert(row) });
		else table.Update(row);
		MarkOld();
	}
}
