using AvalancheX.Business;

namespace VECTONX.Library.Sale;

/// <summary>A tyre or wheel of the customer's that an order puts in store: what it is and where it lies.</summary>
public class OrderOutFlowStoreExternal : StoredObject
{
	public OrderOutFlowStoreExternal()
	{
		// The edit form follows the row's validity.
		ErrorsChanged += (_, _) => OnPropertyChanged(nameof(IsValid));
		CheckRules();
	}

	public int ID => StoredID;
	public int IDDoc { get => GetProperty(int.MinValue); internal set => SetProperty(value); }
	/// <summary>Tyres or wheels (StoreExternalTypeX).</summary>
	public int IDStoreExternalType { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public string PneuDimension { get => GetProperty<string>(); set => SetProperty(value); }
	public string PneuBrandModel { get => GetProperty<string>(); set => SetProperty(value); }
	public int IDSeason { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public string DiscTypeCode { get => GetProperty<string>(); set => SetProperty(value); }
	/// <summary>In millimetres; decimal.MinValue when not measured.</summary>
	public decimal TreadDepth { get => GetProperty(decimal.MinValue); set => SetProperty(value); }
	public bool HasWheelCover { get => GetProperty<bool>(); set => SetProperty(value); }
	public string PneuDescription { get => GetProperty<string>(); set => SetProperty(value); }
	public string DiscDescription { get => GetProperty<string>(); set => SetProperty(value); }
	public int IDContactLocation { get => GetProperty(int.MinValue); set => SetProperty(value); }

	/// <summary>A detached copy with the same values.</summary>
	public OrderOutFlowStoreExternal Clone()
	{
		var copy = new OrderOutFlowStoreExternal { IsNew = IsNew, IsReadOnly = IsReadOnly };
		copy.LoadValues(StoredValues);
		copy.CheckRules();
		return copy;
	}

	protected override IEnumerable<string> ValidateProperty(string propertyName)
	{
		if (propertyName == nameof(PneuDimension) && string.IsNullOrWhiteSpace(PneuDimension)) yield return $"{GetFriendlyName(propertyName)} is required.";
		if (propertyName == nameof(IDSeason) && IDSeason == int.MinValue) yield return $"{GetFriendlyName(propertyName)} is required.";
		if (propertyName == nameof(TreadDepth) && TreadDepth != decimal.MinValue && TreadDepth < 0) yield return $"{GetFriendlyName(propertyName)} cannot be below 0.";
	}
}

/// <summary>The tyres and wheels an order puts in store, in the store IDStore; discarded ones wait to be restored or
/// deleted on saving.</summary>
public class OrderOutFlowStoreExternalCollection : BusinessListBase<OrderOutFlowStoreExternal>
{
	public OrderOutFlowStoreExternalCollection(IEnumerable<OrderOutFlowStoreExternal> items, int idStore) : base(items) => IDStore = idStore;

	public int IDStore { get; }

	public List<OrderOutFlowStoreExternal> Discarded { get; } = new();

	public void Discard(OrderOutFlowStoreExternal item)
	{
		Remove(item);
		Discarded.Add(item);
	}

	public void Restore(OrderOutFlowStoreExternal item)
	{
		Discarded.Remove(item);
		Add(item);
	}
}
