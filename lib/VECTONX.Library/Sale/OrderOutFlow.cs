namespace VECTONX.Library.Sale;

/// <summary>A line of an order: an item (or a general service or article) with its amount and prices. The unit
/// prices excl. and incl. VAT follow each other by the line's VAT rate; totals are amount x unit price.</summary>
public class OrderOutFlow : StoredObject
{
	public int ID => StoredID;
	public int IDDoc { get => GetProperty(int.MinValue); internal set => SetProperty(value); }
	public int IDItem { get => GetProperty(int.MinValue); set => SetProperty(value); }
	/// <summary>The store the article comes from; int.MinValue for a service.</summary>
	public int IDStore { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public bool IsService { get => GetProperty<bool>(); set => SetProperty(value); }
	public bool IsMainFlow { get => GetProperty(true); set => SetProperty(value); }
	public string ItemName { get => GetProperty<string>(); set => SetProperty(value); }
	public string ItemCode { get => GetProperty<string>(); set => SetProperty(value); }
	public string ItemNameAlt { get => GetProperty<string>(); set => SetProperty(value); }
	public string ItemCodeAlt { get => GetProperty<string>(); set => SetProperty(value); }
	public string UnitName { get => GetProperty<string>(); set => SetProperty(value); }
	public decimal Amount { get => GetProperty(0m); set => SetProperty(value); }
	public decimal AmountBackorder { get => GetProperty(0m); set => SetProperty(value); }
	/// <summary>The store's cost price of a unit.</summary>
	public decimal StorePrice { get => GetProperty(0m); set => SetProperty(value); }
	public decimal VATRate { get => GetProperty(0m); set => SetProperty(value); }
	/// <summary>The mechanics' reward for a unit of the work.</summary>
	public decimal RewardUnit { get => GetProperty(0m); set => SetProperty(value); }
	public string B2CFlowStateCode { get => GetProperty<string>(); set => SetProperty(value); }
	public int[] IDWorkSourceList { get => GetProperty(Array.Empty<int>()); set => SetProperty(value); }

	public decimal PriceUnitExclVATExternal
	{
		get => GetProperty(0m);
		set
		{
			SetProperty(value);
			SetProperty(Math.Round(value * (1 + VATRate / 100), 2), nameof(PriceUnitInclVATExternal));
		}
	}

	public decimal PriceUnitInclVATExternal
	{
		get => GetProperty(0m);
		set
		{
			SetProperty(value);
			SetProperty(Math.Round(value / (1 + VATRate / 100), 2), nameof(PriceUnitExclVATExternal));
		}
	}

	public decimal PriceUnitExclVAT => PriceUnitExclVATExternal;
	public decimal PriceUnitInclVAT => PriceUnitInclVATExternal;
	public decimal PriceTotalExclVAT => Math.Round(Amount * PriceUnitExclVATExternal, 2);
	public decimal PriceTotalInclVAT => Math.Round(Amount * PriceUnitInclVATExternal, 2);
	public decimal Reward => Math.Round(Amount * RewardUnit, 2);

	/// <summary>The alternative name and code replace the item's own when given.</summary>
	public bool HasItemDescription => !string.IsNullOrEmpty(ItemNameAlt) || !string.IsNullOrEmpty(ItemCodeAlt);
	public string ItemDescription => string.IsNullOrEmpty(ItemNameAlt) ? ItemName : ItemNameAlt;
	public string ItemCodeDescr => string.IsNullOrEmpty(ItemCodeAlt) ? ItemCode : ItemCodeAlt;

	/// <summary>The stored line keeps its total excl. VAT, which the vehicle's order history reads.</summary>
	protected internal override Server.Row ToRow()
	{
		var row = base.ToRow();
		row[nameof(PriceTotalExclVAT)] = PriceTotalExclVAT;
		return row;
	}

	protected override IEnumerable<string> ValidateProperty(string propertyName)
	{
		if (propertyName is nameof(Amount) or nameof(PriceUnitExclVATExternal) or nameof(PriceUnitInclVATExternal)
			&& (decimal)GetType().GetProperty(propertyName).GetValue(this) < 0)
			yield return $"{GetFriendlyName(propertyName)} cannot be below 0.";
	}
}
