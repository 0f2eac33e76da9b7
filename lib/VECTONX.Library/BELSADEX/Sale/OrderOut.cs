using AvalancheX;
using BRATEREX.Enumerations;
using BRATEREX.Library.BELSADEX.Doc;
using Server;
using VECTONX.Library.BELSADEX.Contact;
using VECTONX.Library.Doc;
using VECTONX.Library.Sale;

namespace VECTONX.Library.BELSADEX.Sale;

/// <summary>A sale order: its state, customer and vehicle, works, lines and notes. Open orders (state 0) can be
/// changed; closing (1) and deleting (-1) end that.</summary>
public class OrderOut : StoredObject, BRATEREX.Library.Core.IObjectFlag
{
	public const int StateDeleted = -1, StateOpen = 0, StateClosed = 1;

	private OrderOut()
	{
		FlowWorkCollection = new FlowWorkCollection(Array.Empty<FlowWork>()) { Parent = this };
		FlowCollection = new OrderOutFlowCollection(Array.Empty<OrderOutFlow>());
		var store = Database.Current["StoreX"].Rows.FirstOrDefault(r => !r.GetBool("IsSupplierExternal"));
		OrderOutFlowStoreExternalCollection = new OrderOutFlowStoreExternalCollection(Array.Empty<OrderOutFlowStoreExternal>(), store?.ID ?? int.MinValue);
		OrderOutFlowStoreExternalCollection.CollectionChanged += (_, _) =>
		{
			IsDirty = true;
			OnPropertyChanged(nameof(IsDirty));
		};
	}

	public int IDDoc => StoredID;
	public int IDDocType => GetProperty((int)ObjectType.SaleFlowDocument, "IDObjectType");
	public string DocNumber { get => GetProperty<string>(); private set => SetProperty(value); }
	public int IDState { get => GetProperty(StateOpen); private set => SetProperty(value); }
	public DateTime DocDate { get => GetProperty<DateTime>(); set => SetProperty(value); }
	public DateTime CreateTime { get => GetProperty<DateTime>(); private set => SetProperty(value); }
	public DateTime ModifyTime { get => GetProperty<DateTime>(); private set => SetProperty(value); }
	public string CreateUserName { get => GetProperty<string>(); private set => SetProperty(value); }
	public int IDUserCreate => int.MinValue;
	public int IDAttribute { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public int IDWebShop { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public string PickUpPIN { get => GetProperty<string>(); set => SetProperty(value); }
	public DateTime DeliveryDate { get => GetProperty<DateTime>(); set => SetProperty(value); }
	public int IDContactCustomer { get => GetProperty(int.MinValue); private set => SetProperty(value); }
	public int IDContactVehicle { get => GetProperty(int.MinValue); private set => SetProperty(value); }
	public int KMState { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public DocFlag WorkFlag { get => (DocFlag)GetProperty((int)DocFlag.OrderOutWorkUnchecked); set => SetProperty((int)value); }
	int BRATEREX.Library.Core.IObjectFlag.Flag => (int)WorkFlag;

	/// <summary>The work flag of a stored order row (not checked while none is stored), as WorkFlag reads it.</summary>
	public static int WorkFlagOf(Row order) => order.GetInt(nameof(WorkFlag)) is var flag && flag != int.MinValue ? flag : (int)DocFlag.OrderOutWorkUnchecked;
	public string ReceivedNumber { get => GetProperty<string>(); set => SetProperty(value); }
	public string DocNote { get => GetProperty<string>(); set => SetProperty(value); }
	public string NoteInternal { get => GetProperty<string>(); set => SetProperty(value); }
	public int IDCurrency { get => GetProperty(1); set => SetProperty(value); }
	public decimal PriceTotalExclVAT { get => GetProperty(0m); private set => SetProperty(value); }
	public decimal PriceTotalInclVAT { get => GetProperty(0m); private set => SetProperty(value); }

	public bool HasWebShop => IDWebShop != int.MinValue;
	public bool HasDocContactRoleVehicle => IDContactVehicle != int.MinValue;
	public string PickUpPINText => string.IsNullOrEmpty(PickUpPIN) ? null : "PIN " + PickUpPIN;
	public CustomerInfo Customer { get; private set; } = new();
	public VehicleData VehicleData { get; private set; }
	public VehicleData Vehicle => VehicleData;
	public UserInfo CreateUserInfo => new(CreateUserName);
	public BizCond DocBizCond => new(IDCurrency);
	public FlowWorkCollection FlowWorkCollection { get; private set; }
	public FlowWork FirstFlowWork => FlowWorkCollection.FirstOrDefault();
	public OrderOutFlowCollection FlowCollection { get; private set; }
	/// <summary>The customer's tyres and wheels the order puts in store.</summary>
	public OrderOutFlowStoreExternalCollection OrderOutFlowStoreExternalCollection { get; }
	public DocNumberCollection DocNumberCollection => new(!CanWriteProperty(nameof(ReceivedNumber)));
	/// <summary>A company customer's own order number can be kept on the order.</summary>
	public bool IsReceivedNumberEnabled => (ObjectType)Customer.IDObjectType is ObjectType.ContactCompany or ObjectType.ContactCompanyLite;
	public bool CanEditVehicle => CanWriteProperty(nameof(IDContactVehicle));

	/// <summary>The wheel sets the order's vehicle has in store.</summary>
	public string VehicleFlowStoreSummary => HasDocContactRoleVehicle ? VECTONX.Library.Store.VehicleWheelStoreCollection.GetByVehicleAsync(IDContactVehicle).Result.GetStoreLocationSummary() : null;
	/// <summary>The wheel sets the order puts in store.</summary>
	public string StoreFlowStoreLocationSummary => string.Join(Environment.NewLine, OrderOutFlowStoreExternalCollection.GroupBy(i => (i.IDContactLocation, i.PneuDimension))
		.Select(g => $"{Database.Current["ContactLocationX"].Get(g.Key.IDContactLocation)?.GetString("Code")}: {g.Key.PneuDimension}: {g.Count():N0}x"));

	/// <summary>Only an open order can be changed; its number is given on saving.</summary>
	public override bool CanWriteProperty(string propertyName) => IDState == StateOpen && propertyName != nameof(DocNumber) && base.CanWriteProperty(propertyName);

	/// <summary>A new open order of today with one work.</summary>
	public static OrderOut New()
	{
		var order = new OrderOut();
		order.DocDate = DateTime.Today;
		order.FlowWorkCollection.Add(order.Track(new FlowWork { Parent = order }));
		order.CheckRules();
		return order;
	}

	public static Task<OrderOut> GetAsync(int idDoc)
	{
		var db = Database.Current;
		var row = db["Doc"].Get(idDoc) ?? throw new KeyNotFoundException($"Order {idDoc} does not exist.");
		var order = new OrderOut();
		order.Load(row);
		order.Customer = CustomerInfo.Get(order.IDContactCustomer);
		order.SetVehicleData();
		foreach (var work in db["FlowWork"].Rows.Where(r => r.GetInt(nameof(FlowWork.IDDoc)) == idDoc))
			order.FlowWorkCollection.Add(order.Track(Loaded(new FlowWork { Parent = order }, work)));
		foreach (var line in db["OrderOutFlow"].Rows.Where(r => r.GetInt(nameof(OrderOutFlow.IDDoc)) == idDoc))
			order.FlowCollection.Add(order.Track(Loaded(new OrderOutFlow(), line)));
		foreach (var item in db["OrderOutFlowStoreExternal"].Rows.Where(r => r.GetInt(nameof(OrderOutFlowStoreExternal.IDDoc)) == idDoc))
			order.OrderOutFlowStoreExternalCollection.Add(order.Track(Loaded(new OrderOutFlowStoreExternal(), item)));
		order.SetLinesReadOnly();
		order.MarkOld();
		return Task.FromResult(order);
	}

	/// <summary>Adds a line to the order.</summary>
	public OrderOutFlow AddFlow(OrderOutFlow flow)
	{
		flow.IsReadOnly = IDState != StateOpen;
		FlowCollection.Add(Track(flow));
		IsDirty = true;
		return flow;
	}

	/// <summary>Removes a line from the order.</summary>
	public void RemoveFlow(OrderOutFlow flow)
	{
		FlowCollection.Remove(flow);
		IsDirty = true;
	}

	/// <summary>The B2C state of a line received in the store.</summary>
	public const string StoredInStateCode = "ST";

	/// <summary>Records the store receipt of a line from a supplier's store; the line is then received.</summary>
	public void ReceiveInStore(OrderOutFlow flow)
	{
		Database.Current["StoreReceipt"].Insert(new Row
		{
			[nameof(IDDoc)] = IDDoc, ["IDOrderOutFlow"] = flow.ID, [nameof(OrderOutFlow.IDStore)] = flow.IDStore, [nameof(OrderOutFlow.Amount)] = flow.Amount, ["ReceiptDate"] = DateTime.Now,
		});
		flow.B2CFlowStateCode = StoredInStateCode;
	}

	/// <summary>The alternative name and code of a main line can be set while the order can be changed.</summary>
	public bool CanItemDescrAlt(OrderOutFlow flow) => flow.IsMainFlow && CanWriteProperty(nameof(FlowCollection));

	/// <summary>Adds a tyre or wheel to store.</summary>
	public OrderOutFlowStoreExternal AddStoreExternal(OrderOutFlowStoreExternal item)
	{
		OrderOutFlowStoreExternalCollection.Add(Track(item));
		return item;
	}

	private void SetLinesReadOnly()
	{
		foreach (var line in FlowCollection) line.IsReadOnly = IDState != StateOpen;
		foreach (var item in OrderOutFlowStoreExternalCollection) item.IsReadOnly = IDState != StateOpen;
	}

	/// <summary>Makes the contact the order's customer.</summary>
	public void SetCustomer(int idContact)
	{
		IDContactCustomer = idContact;
		Customer = CustomerInfo.Get(idContact);
	}

	/// <summary>Makes the vehicle the order's vehicle.</summary>
	public void SetVehicle(int idContact)
	{
		IDContactVehicle = idContact;
		SetVehicleData();
	}

	private void SetVehicleData()
	{
		VehicleData = HasDocContactRoleVehicle ? Track(VehicleData.Get(IDContactVehicle)) : null;
		if (VehicleData != null) VehicleData.Parent = this;
	}

	/// <summary>Stores the order with its works and lines: a new order gets its number; the totals are the lines'
	/// sums; the order's mileage becomes the vehicle's when it is higher.</summary>
	public Task<OrderOut> SaveAsync()
	{
		var db = Database.Current;
		var now = DateTime.Now;
		if (IsNew)
		{
			DocNumber = NextNumber(db, DocDate);
			CreateTime = now;
			CreateUserName = ApplicationContext.User?.Identity.Name;
		}
		ModifyTime = now;
		PriceTotalExclVAT = FlowCollection.SummablePriceTotalExclVAT;
		PriceTotalInclVAT = FlowCollection.SummablePriceTotalInclVAT;
		if (VehicleData != null && KMState != int.MinValue && (VehicleData.KM == int.MinValue || KMState > VehicleData.KM))
		{
			VehicleData.KM = KMState;
			VehicleData.KMStateDate = DateTime.Today;
		}
		var row = ToRow();
		row["IDObjectType"] = IDDocType;
		row["IDState"] = IDState;
		Store(db["Doc"], row);
		foreach (var work in FlowWorkCollection)
		{
			work.IDDoc = IDDoc;
			work.Save(db["FlowWork"]);
		}
		foreach (var line in FlowCollection)
		{
			line.IDDoc = IDDoc;
			line.Save(db["OrderOutFlow"]);
		}
		foreach (var line in FlowCollection.Removed) db["OrderOutFlow"].Delete(line.ID);
		FlowCollection.Removed.Clear();
		SaveStoreExternal(db);
		if (VehicleData?.IsDirty == true) VehicleData.Save();
		// The parts took the order's ID above; that is no change of the stored order.
		MarkOld();
		return Task.FromResult(this);
	}

	/// <summary>Closes the open order and stores it.</summary>
	public Task<OrderOut> CloseAsync() => ChangeStateAsync(StateClosed);

	/// <summary>Marks the order deleted and stores it.</summary>
	public Task<OrderOut> DeleteAsync() => ChangeStateAsync(StateDeleted);

	private Task<OrderOut> ChangeStateAsync(int idState)
	{
		IDState = idState;
		SetLinesReadOnly();
		return SaveAsync();
	}

	protected override IEnumerable<string> ValidateProperty(string propertyName)
	{
		if (propertyName == nameof(KMState) && KMState != int.MinValue && KMState < 0) yield return $"{GetFriendlyName(nameof(KMState))} cannot be below 0.";
		if (propertyName == nameof(IDContactCustomer) && IDContactCustomer == int.MinValue) yield return $"{GetFriendlyName(nameof(IDContactCustomer))} is required.";
	}

	/// <summary>A change of a part of the order is a change of the order.</summary>
	private T Track<T>(T part) where T : System.ComponentModel.INotifyPropertyChanged
	{
		part.PropertyChanged += (_, _) =>
		{
			IsDirty = true;
			OnPropertyChanged(nameof(IsDirty));
		};
		return part;
	}

	private static T Loaded<T>(T item, Row row) where T : StoredObject
	{
		item.Load(row);
		return item;
	}

	/// <summary>Stores the tyres and wheels (discarded ones are deleted) and makes them the vehicle's stored wheel sets
	/// of this order: alike pieces at one location are one set, with the lowest tread depth measured.</summary>
	private void SaveStoreExternal(Database db)
	{
		foreach (var item in OrderOutFlowStoreExternalCollection)
		{
			item.IDDoc = IDDoc;
			item.Save(db["OrderOutFlowStoreExternal"]);
		}
		foreach (var item in OrderOutFlowStoreExternalCollection.Discarded.Where(i => !i.IsNew)) db["OrderOutFlowStoreExternal"].Delete(item.ID);
		OrderOutFlowStoreExternalCollection.Discarded.Clear();
		var sets = db["VehicleWheelStore"];
		foreach (var set in sets.Rows.Where(r => r.GetInt(nameof(IDDoc)) == IDDoc).ToList()) sets.Delete(set.ID);
		if (!HasDocContactRoleVehicle) return;
		foreach (var set in OrderOutFlowStoreExternalCollection.GroupBy(i => (i.PneuDimension, i.PneuBrandModel, i.IDSeason, i.DiscTypeCode, i.HasWheelCover, i.IDContactLocation)))
		{
			var depths = set.Select(i => i.TreadDepth).Where(d => d != decimal.MinValue).ToList();
			sets.Insert(new Row
			{
				["IDVehicle"] = IDContactVehicle, [nameof(IDDoc)] = IDDoc, ["StoreDate"] = DocDate, ["AmountFree"] = (decimal)set.Count(),
				["PneuDimension"] = set.Key.PneuDimension, ["PneuBrandModel"] = set.Key.PneuBrandModel, ["IDSeason"] = set.Key.IDSeason,
				["DiscTypeCode"] = set.Key.DiscTypeCode, ["HasWheelCover"] = set.Key.HasWheelCover, ["IDContactLocation"] = set.Key.IDContactLocation,
				["TreadDepth"] = depths.Count > 0 ? depths.Min() : decimal.MinValue,
				["PneuDescription"] = Descriptions(set.Select(i => i.PneuDescription)), ["DiscDescription"] = Descriptions(set.Select(i => i.DiscDescription)),
			});
		}
	}

	private static string Descriptions(IEnumerable<string> texts) => string.Join("; ", texts.Where(t => !string.IsNullOrWhiteSpace(t)).Distinct());

	private static string NextNumber(Database db, DateTime date)
	{
		var prefix = $"OV{date:yy}-";
		var last = db["Doc"].Rows.Select(r => r.GetString(nameof(DocNumber))).Where(n => n?.StartsWith(prefix) == true)
			.Select(n => int.TryParse(n[prefix.Length..], out var i) ? i : 0).DefaultIfEmpty().Max();
		return $"{prefix}{last + 1:D5}";
	}

	/// <summary>The customer as the order shows it.</summary>
	public class CustomerInfo
	{
		public int IDContact { get; init; } = int.MinValue;
		public int IDObjectType { get; init; } = int.MinValue;
		public string Name { get; init; }
		public string City { get; init; }

		internal static CustomerInfo Get(int idContact) => Database.Current["Contact"].Get(idContact) is { } row
			? new CustomerInfo { IDContact = row.ID, IDObjectType = row.GetInt(nameof(IDObjectType)), Name = row.GetString(nameof(Name)), City = row.GetString(nameof(City)) }
			: new CustomerInfo();
	}

	public record UserInfo(string Name);

	/// <summary>The business conditions of the order.</summary>
	public record BizCond(int IDCurrency);
}

/// <summary>The lines of an order; removed lines are deleted from the store on saving.</summary>
public class OrderOutFlowCollection : AvalancheX.Business.BusinessListBase<OrderOutFlow>
{
	internal OrderOutFlowCollection(IEnumerable<OrderOutFlow> items) : base(items) { }

	internal List<OrderOutFlow> Removed { get; } = new();

	/// <summary>The totals of the lines that add up into the order's total.</summary>
	public decimal SummablePriceTotalExclVAT => this.Where(f => f.IsMainFlow).Sum(f => f.PriceTotalExclVAT);
	public decimal SummablePriceTotalInclVAT => this.Where(f => f.IsMainFlow).Sum(f => f.PriceTotalInclVAT);

	protected override void RemoveItem(int index)
	{
		if (!this[index].IsNew) Removed.Add(this[index]);
		base.RemoveItem(index);
	}
}
