using AvalancheX.Business;
using Server;

namespace VECTONX.Library.BELSADEX.Sale;

/// <summary>A planned work in the work plan: which work source does which work type when, for which customer and vehicle,
/// with the order it belongs to (the order's number, note, creator and work flag are read from the order).</summary>
public class WorkPlan : StoredObject
{
	/// <summary>The label of a plan without a work flag.</summary>
	public const int LabelSimple = -1;

	public WorkPlan() => CheckRules();

	public int IDWorkPlan => StoredID;
	public int IDWorkSource { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public int IDWorkType { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public DateTime DateTimeFrom { get => GetProperty<DateTime>(); set => SetProperty(value); }
	public DateTime DateTimeTill { get => GetProperty<DateTime>(); set => SetProperty(value); }
	public string Description { get => GetProperty<string>(); set => SetProperty(value); }
	public int LabelID { get => GetProperty(LabelSimple); set => SetProperty(value); }
	public int StatusID { get => GetProperty(1); set => SetProperty(value); }
	public int IDDoc { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public string DocNumber { get => GetProperty<string>(); set => SetProperty(value); }
	public string DocNote { get => GetProperty<string>(); set => SetProperty(value); }
	public string DocUserCreateName { get => GetProperty<string>(); set => SetProperty(value); }
	public DateTime DocCreateTime { get => GetProperty<DateTime>(); set => SetProperty(value); }
	public int IDContactVehicle { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public string SPZ { get => GetProperty<string>(); set => SetProperty(value); }
	public int IDContactCustomer { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public string CustomerName { get => GetProperty<string>(); set => SetProperty(value); }
	public string VehicleBrandName { get => GetProperty<string>(); set => SetProperty(value); }
	public string VehicleDriverName { get => GetProperty<string>(); set => SetProperty(value); }
	public string VehicleDriverPhone { get => GetProperty<string>(); set => SetProperty(value); }
	public string StoreLocationSummary { get => GetProperty<string>(); set => SetProperty(value); }
	public int DocKMState { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public bool DocKMStateUpdated { get => GetProperty<bool>(); set => SetProperty(value); }

	/// <summary>The work flag of the plan's order.</summary>
	public int DocFlag { get; private set; } = (int)BRATEREX.Library.BELSADEX.Doc.DocFlag.OrderOutWorkUnchecked;
	/// <summary>The plan was made for the flow work the work plan was opened from.</summary>
	public bool IsCurrentFlowWorkPlan { get; set; }
	/// <summary>A plan of a system work type (100, 4000): no customer, vehicle or note.</summary>
	public bool IsSimpleWorkPlan => IDWorkType is 100 or 4000;
	public bool HasStoreLocationSummary => !string.IsNullOrWhiteSpace(StoreLocationSummary);
	/// <summary>The plate and the customer, as the plan shows who it is for.</summary>
	public string ContactDescription => string.Join(", ", new[] { SPZ, CustomerName }.Where(s => !string.IsNullOrEmpty(s)));
	/// <summary>The plan is removed on saving.</summary>
	public bool IsDeleted { get; private set; }

	public void Delete() => IsDeleted = true;

	protected override IEnumerable<string> ValidateProperty(string propertyName)
	{
		if (propertyName is nameof(DateTimeFrom) or nameof(DateTimeTill) && DateTimeTill < DateTimeFrom)
			yield return $"{GetFriendlyName(nameof(DateTimeTill))} cannot be before {GetFriendlyName(nameof(DateTimeFrom))}.";
	}

	internal static WorkPlan Fetch(Database db, Row row)
	{
		var plan = new WorkPlan();
		plan.Load(row);
		if (db["Doc"].Get(plan.IDDoc) is { } doc)
		{
			plan.LoadValues(new Dictionary<string, object>
			{
				[nameof(DocNumber)] = doc.GetString("DocNumber"),
				[nameof(DocNote)] = doc.GetString("DocNote"),
				[nameof(DocUserCreateName)] = doc.GetString("CreateUserName"),
				[nameof(DocCreateTime)] = doc.GetDateTime("CreateTime"),
			});
			plan.DocFlag = OrderOut.WorkFlagOf(doc);
			plan.IsReadOnly = doc.GetInt("IDState") != OrderOut.StateOpen;
		}
		return plan;
	}

	/// <summary>Stores the plan (or removes a deleted one); the label of an order's plan is the order's work flag.</summary>
	internal void Save(Database db)
	{
		if (IsDeleted)
		{
			if (!IsNew) db["WorkPlan"].Delete(IDWorkPlan);
			return;
		}
		var row = ToRow();
		// An order's plan shows the order's own number, note and creator; a plan of its own keeps its note.
		if (IDDoc != int.MinValue) foreach (var docField in new[] { nameof(DocNumber), nameof(DocNote), nameof(DocUserCreateName), nameof(DocCreateTime) }) row.Remove(docField);
		Store(db["WorkPlan"], row);
		if (LabelID != LabelSimple && db["Doc"].Get(IDDoc) is { } doc && doc.GetInt("WorkFlag") != LabelID)
		{
			doc["WorkFlag"] = LabelID;
			db["Doc"].Update(doc);
			DocFlag = LabelID;
		}
	}
}

/// <summary>The plans of a date range.</summary>
public class WorkPlanCollection : BusinessListBase<WorkPlan>
{
	private WorkPlanCollection(IEnumerable<WorkPlan> items) : base(items) { }

	/// <summary>The plans that start on the days from dateFrom to dateTill.</summary>
	public static Task<WorkPlanCollection> GetAsync(DateTime dateFrom, DateTime dateTill)
	{
		var db = Database.Current;
		return Task.FromResult(new WorkPlanCollection(db["WorkPlan"].Rows
			.Where(r => r.GetDateTime(nameof(WorkPlan.DateTimeFrom)) >= dateFrom.Date && r.GetDateTime(nameof(WorkPlan.DateTimeFrom)) < dateTill.Date.AddDays(1))
			.Select(r => WorkPlan.Fetch(db, r)).OrderBy(p => p.DateTimeFrom)));
	}

	public static Task SaveAsync(WorkPlan plan)
	{
		plan.Save(Database.Current);
		return Task.CompletedTask;
	}
}
