namespace VECTONX.Library.Sale;

/// <summary>A line of an order: an item with its amount and prices; totals follow amount and unit prices.</summary>
public class OrderOutFlow : StoredObject
{
	public int ID => StoredID;
	public int IDDoc { get => GetProperty(int.MinValue); internal set => SetProperty(value); }
	public string ItemName { get => GetProperty<string>(); set => SetProperty(value); }
	public string ItemCode { get => GetProperty<string>(); set => SetProperty(value); }
	public string UnitName { get => GetProperty<string>(); set => SetProperty(value); }
	public decimal Amount { get => GetProperty(0m); set => SetProperty(value); }
	public decimal PriceUnitExclVATExternal { get => GetProperty(0m); set => SetProperty(value); }
	public decimal PriceUnitInclVATExternal { get => GetProperty(0m); set => SetProperty(value); }
	public decimal PriceTotalExclVAT => Math.Round(Amount * PriceUnitExclVATExternal, 2);
	public decimal PriceTotalInclVAT => Math.Round(Amount * PriceUnitInclVATExternal, 2);
}
