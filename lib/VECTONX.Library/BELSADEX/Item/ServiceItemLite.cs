using AvalancheX.Business;
using Server;
using VECTONX.Library.Item;

namespace VECTONX.Library.BELSADEX.Item;

/// <summary>An item of the service item catalogue (a group or a service): its prices, the prices incl. VAT following
/// them by the item's VAT rate, whether it is offered online, its service kind and its properties.</summary>
public class ServiceItemLite : StoredObject
{
	public int ID => StoredID;
	public int IDParent { get => GetProperty(int.MinValue); private set => SetProperty(value); }
	public string Name { get => GetProperty<string>(); private set => SetProperty(value); }
	public string Code { get => GetProperty<string>(); private set => SetProperty(value); }
	public bool IsGroup { get => GetProperty<bool>(); private set => SetProperty(value); }
	public int IDUnit { get => GetProperty(int.MinValue); private set => SetProperty(value); }
	public int IDVATRate { get => GetProperty(int.MinValue); private set => SetProperty(value); }
	public bool IsOnline { get => GetProperty<bool>(); private set => SetProperty(value); }

	/// <summary>The list price excl. VAT; decimal.MinValue when not set.</summary>
	public decimal ListPrice { get => GetProperty(decimal.MinValue); set => SetPrices(value, nameof(ListPrice), nameof(ListPriceInclVAT), false); }
	public decimal ListPriceInclVAT { get => InclVAT(ListPrice); set => SetPrices(value, nameof(ListPrice), nameof(ListPriceInclVAT), true); }
	/// <summary>The cost price excl. VAT; decimal.MinValue when not set.</summary>
	public decimal PC { get => GetProperty(decimal.MinValue); set => SetPrices(value, nameof(PC), nameof(PCInclVAT), false); }
	public decimal PCInclVAT { get => InclVAT(PC); set => SetPrices(value, nameof(PC), nameof(PCInclVAT), true); }

	public decimal VATRate { get; private set; }
	/// <summary>What the prices are given in: the currency per unit.</summary>
	public string ListPriceValueDescr { get; private set; }
	public string PCValueDescr => ListPriceValueDescr;

	public bool OnlineSelected { get => IsOnline; set => IsOnline = value; }
	public string OnlineDescr => GetFriendlyName(nameof(OnlineSelected));

	public ItemService ItemService { get; private set; } = new();
	public ItemPropCollection ItemPropCollection { get; private set; }

	/// <summary>A group holds items; only a service has prices and properties to change.</summary>
	public override bool CanWriteProperty(string propertyName) => base.CanWriteProperty(propertyName) && !IsGroup;

	private decimal InclVAT(decimal price) => price == decimal.MinValue ? decimal.MinValue : Math.Round(price * (1 + VATRate / 100), 2);

	private void SetPrices(decimal value, string exclName, string inclName, bool inclVAT)
	{
		SetProperty(inclVAT && value != decimal.MinValue ? Math.Round(value / (1 + VATRate / 100), 2) : value, exclName);
		OnPropertyChanged(inclName);
	}

	internal static ServiceItemLite Fetch(Database db, Row row)
	{
		var item = new ServiceItemLite();
		item.Load(row);
		item.VATRate = db["VATRateX"].Get(item.IDVATRate)?.GetDecimal("Rate") is { } rate && rate != decimal.MinValue ? rate : 0;
		item.ListPriceValueDescr = $"{db["CurrencyX"].Get(1)?.GetString("SG")}/{db["UnitX"].Get(item.IDUnit)?.GetString("Name")}";
		item.ItemService = ItemService.Fetch(row);
		item.ItemService.PropertyChanged += (_, _) => item.MarkChanged();
		item.ItemPropCollection = ItemPropCollection.Fetch(db, row.ID);
		foreach (var prop in item.ItemPropCollection)
		{
			prop.IsReadOnly = item.IsGroup;
			prop.PropertyChanged += (_, _) => item.MarkChanged();
		}
		return item;
	}

	private void MarkChanged()
	{
		IsDirty = true;
		OnPropertyChanged(nameof(IsDirty));
	}

	/// <summary>Stores the item's prices, online flag, service kind and properties.</summary>
	public Task<ServiceItemLite> SaveAsync()
	{
		var db = Database.Current;
		// The catalogue row keeps its other columns (reward, ...).
		var row = db["ServiceItem"].Get(ID);
		foreach (var (name, value) in ToRow()) row[name] = value;
		row[nameof(ItemService.IDItemServiceKind)] = ItemService.IDItemServiceKind;
		db["ServiceItem"].Update(row);
		foreach (var prop in ItemPropCollection.Where(p => p.IsDirty)) prop.Save(db);
		MarkOld();
		return Task.FromResult(this);
	}
}

/// <summary>The service side of an item: its kind (ItemServiceKindX).</summary>
public class ItemService : BusinessBase
{
	public int IDItemServiceKind { get => GetProperty(int.MinValue); set => SetProperty(value); }

	internal static ItemService Fetch(Row row)
	{
		var service = new ItemService();
		service.LoadValues(new Dictionary<string, object> { [nameof(IDItemServiceKind)] = row.GetInt(nameof(IDItemServiceKind)) });
		service.MarkOld();
		return service;
	}
}

/// <summary>The service item catalogue, as a tree by IDParent.</summary>
public class ServiceItemLiteCollection : BusinessListBase<ServiceItemLite>
{
	private ServiceItemLiteCollection(IEnumerable<ServiceItemLite> items) : base(items) { }

	public static Task<ServiceItemLiteCollection> GetAsync()
	{
		var db = Database.Current;
		return Task.FromResult(new ServiceItemLiteCollection(db["ServiceItem"].Rows.Select(r => ServiceItemLite.Fetch(db, r))));
	}
}
