/*
 * Holds one property of an item and reads it with its unit name and its list of choices. Fetch
 * loads a row into a new ItemProp and then resolves the unit and the choices, and
 * ItemPropCollection.Fetch does this for every ItemProp row of one item. IDPropType decides both
 * which value member FormattedValue reads and which single member CanWriteProperty accepts.
 */
using System.Globalization;
using AvalancheX.Business;
using Server;

namespace VECTONX.Library.Item;

/// <summary>A property of an item with its value, kept in the member of its type: 1 text (Value), 2 whole number (IValue),
/// 3 number (RValue), 4 date and time (DValue), 5 yes/no (BValue), 6 one choice (IDSelectedPropValue), 7 several choices
/// (IDSelectedPropValueList).</summary>
public class ItemProp : StoredObject
{
	public int ID => StoredID;
	public int IDItem { get => GetProperty(int.MinValue); internal set => SetProperty(value); }
	public string NameProp { get => GetProperty<string>(); internal set => SetProperty(value); }
	/// <summary>
	/// Selects the value member, 1 to 7 as in the class summary; any other value gives a null
	/// FormattedValue and lets CanWriteProperty accept no member at all.
	/// </summary>
	public int IDPropType { get => GetProperty(int.MinValue); internal set => SetProperty(value); }
	public int IDUnit { get => GetProperty(int.MinValue); internal set => SetProperty(value); }
	public string Value { get => GetProperty<string>(); set => SetProperty(value); }
	/// <summary>
	/// int.MinValue stands for no value and gives a null FormattedValue; other values are grouped
	/// in the current culture, e.g. 1234 shows as "1,234" in en-US.
	/// </summary>
	public int IValue { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public decimal RValue { get => GetProperty(decimal.MinValue); set => SetProperty(value); }
	public DateTime DValue { get => GetProperty<DateTime>(); set => SetProperty(value); }
	public bool? BValue { get => GetProperty<bool?>(); set => SetProperty(value); }
	/// <summary>
	/// Matched against IDPropValue of ItemPropValueCollection; with no match FormattedValue is
	/// null.
	/// </summary>
	public int IDSelectedPropValue { get => GetProperty(int.MinValue); set => SetProperty(value); }
	/// <summary>
	/// FormattedValue joins the names of matching choices with ", " in the order of
	/// ItemPropValueCollection, not of this array; IDs with no choice are dropped, and no match
	/// gives an empty string rather than null.
	/// </summary>
	public int[] IDSelectedPropValueList { get => GetProperty(Array.Empty<int>()); set => SetProperty(value); }

	public string NameUnit { get; private set; }
	/// <summary>The choices of a choice property.</summary>
	public IEnumerable<ItemPropValue> ItemPropValueCollection { get; private set; } = Array.Empty<ItemPropValue>();

	/// <summary>The value as text, whatever the type.</summary>
	public string FormattedValue => IDPropType switch
	{
		1 => Value,
		2 => IValue == int.MinValue ? null : IValue.ToString("N0", CultureInfo.CurrentCulture),
		3 => RValue == decimal.MinValue ? null : RValue.ToString("N2", CultureInfo.CurrentCulture),
		4 => DValue == DateTime.MinValue ? null : DValue.ToString("g", CultureInfo.CurrentCulture),
		5 => BValue is { } b ? (b ? "Yes" : "No") : null,
		6 => ItemPropValueCollection.FirstOrDefault(v => v.IDPropValue == IDSelectedPropValue)?.NamePropValue,
		7 => string.Join(", ", ItemPropValueCollection.Where(v => IDSelectedPropValueList.Contains(v.IDPropValue)).Select(v => v.NamePropValue)),
		_ => null,
	};

	/// <summary>Only the member of the property's type holds its value.</summary>
	public override bool CanWriteProperty(string propertyName) => base.CanWriteProperty(propertyName) && propertyName == IDPropType switch
	{
		1 => nameof(Value), 2 => nameof(IValue), 3 => nameof(RValue), 4 => nameof(DValue), 5 => nameof(BValue),
		6 => nameof(IDSelectedPropValue), 7 => nameof(IDSelectedPropValueList), _ => null,
	};

	internal static ItemProp Fetch(Database db, Row row)
	{
		var prop = new ItemProp();
		prop.Load(row);
		prop.NameUnit = db["PropUnitX"].Get(prop.IDUnit)?.GetString("Name");
		// Every ItemPropValue row whose IDItemProp equals this row's ID becomes a choice; ToList
		// builds the list once, so later reads do not filter the table again.
		prop.ItemPropValueCollection = db["ItemPropValue"].Rows.Where(v => v.GetInt("IDItemProp") == row.ID)
			.Select(v => new ItemPropValue { IDPropValue = v.ID, NamePropValue = v.GetString(nameof(ItemPropValue.NamePropValue)) }).ToList();
		return prop;
	}

	internal void Save(Database db) => Save(db["ItemProp"]);
}

/// <summary>A choice of a choice property.</summary>
public class ItemPropValue
{
	public int IDPropValue { get; init; }
	public string NamePropValue { get; init; }
}

public class ItemPropCollection : BusinessListBase<ItemProp>
{
	internal ItemPropCollection(IEnumerable<ItemProp> items) : base(items) { }

	/// <summary>
	/// Builds one ItemProp per row of the item, each with its own unit and choice lookups through
	/// ItemProp.Fetch.
	/// </summary>
	internal static ItemPropCollection Fetch(Database db, int idItem) =>
		new(db["ItemProp"].Rows.Where(r => r.GetInt(nameof(ItemProp.IDItem)) == idItem).Select(r => ItemProp.Fetch(db, r)));
}
