/*
 * Prices the service item catalogue for an order's currency. GetAsync converts each ServiceItem
 * row into an item using the currency's rate and the item's VAT rate. The collection links every
 * item back to itself so the tree can find items by ID. Amount is the only value that changes
 * after loading.
 */
using AvalancheX.Business;
using AvalancheX.Tools;
using Server;

namespace VECTONX.Library.GPD.Sale;

/// <summary>An item (or a group) of the service item catalogue, priced for an order, with the amount to add.</summary>
public class FlowItemServiceInfo : BusinessBase
{
	private decimal _amount;

	public int ID { get; init; }
	public int IDParent { get; init; } = int.MinValue;
	public int Level { get; init; }
	public string ItemName { get; init; }
	public string ItemCode { get; init; }
	public bool IsGroupItem { get; init; }
	public int IDUnit { get; init; }
	public int IDCurrency { get; init; }
	public decimal VATRate { get; init; }
	public decimal PriceUnit { get; init; }
	public decimal PriceUnitInclVAT { get; init; }
	public decimal StorePrice { get; init; }
	public decimal RewardUnit { get; init; }
	public decimal Amount { get => _amount; set => SetProperty(ref _amount, value); }

	public ITreeCollection Collection { get; internal set; }

	/// <summary>
	/// Only a negative Amount fails; 0 passes.
	/// </summary>
	protected override IEnumerable<string> ValidateProperty(string propertyName)
	{
		if (propertyName == nameof(Amount) && Amount < 0) yield return $"{GetFriendlyName(nameof(Amount))} cannot be below 0.";
	}
}

/// <summary>The service item catalogue as a tree, priced in an order's currency with VAT.</summary>
public class FlowItemServiceInfoCollection : BusinessListBase<FlowItemServiceInfo>, ITreeCollection
{
	/// <summary>
	/// Each item gets its back-reference to this collection here, so an item created elsewhere has
	/// none.
	/// </summary>
	private FlowItemServiceInfoCollection(IEnumerable<FlowItemServiceInfo> items) : base(items)
	{
		foreach (var item in this) item.Collection = this;
	}

	/// <summary>
	/// Linear search; null when no item has the ID.
	/// </summary>
	public FlowItemServiceInfo GetItem(int id) => this.FirstOrDefault(i => i.ID == id);

	object ITreeCollection.GetItem(int id) => GetItem(id);

	/// <summary>The catalogue with prices in the currency (converted by its rate) and VAT by the items' rates.</summary>
	public static Task<FlowItemServiceInfoCollection> GetAsync(int idCurrency)
	{
		var db = Database.Current;
		// A missing currency or a rate of 0 or less gives 1, leaving prices unconverted.
		var rate = db["CurrencyX"].Get(idCurrency)?.GetDecimal("Rate") is > 0 and var r ? r : 1m;
		var rows = db["ServiceItem"].Rows;
		// Depth in the tree: a row with no parent is 0 and its child is 1. Each IDParent must name
		// a row in the table, or First throws InvalidOperationException.
		int LevelOf(Row row) => row.GetInt("IDParent") is var parent && parent != int.MinValue ? LevelOf(rows.First(r => r.ID == parent)) + 1 : 0;
		var items = rows.Select(row =>
		{
			var vat = db["VATRateX"].Get(row.GetInt("IDVATRate"))?.GetDecimal("Rate") ?? 0m;
			var price = row.GetDecimal("ListPrice") is var p && p != decimal.MinValue ? Math.Round(p / rate, 2) : 0m;
			// ListPrice 250 at rate 25 gives PriceUnit 10.00, and VAT 20 gives 12.00 incl. VAT. A
			// missing price, PC or reward gives 0, and the reward is not converted.
			return new FlowItemServiceInfo
			{
				ID = row.ID,
				IDParent = row.GetInt("IDParent"),
				Level = LevelOf(row),
				ItemName = row.GetString("Name"),
				ItemCode = row.GetString("Code"),
				IsGroupItem = row.GetBool("IsGroup"),
				IDUnit = row.GetInt("IDUnit"),
				IDCurrency = idCurrency,
				VATRate = vat,
				PriceUnit = price,
				PriceUnitInclVAT = Math.Round(price * (1 + vat / 100), 2),
				StorePrice = row.GetDecimal("PC") is var pc && pc != decimal.MinValue ? Math.Round(pc / rate, 2) : 0m,
				RewardUnit = row.GetDecimal("Reward") is var reward && reward != decimal.MinValue ? reward : 0m,
			};
		});
		return Task.FromResult(new FlowItemServiceInfoCollection(items));
	}
}
