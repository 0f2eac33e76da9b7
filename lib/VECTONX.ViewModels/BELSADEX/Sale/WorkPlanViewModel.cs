using System.Collections.Specialized;
using System.Xml.Linq;
using AvalancheX;
using AvalancheX.Client;
using AvalancheX.Client.Components;
using AvalancheX.Client.Interfaces;
using AvalancheX.Tools;
using VECTONX.Library;
using VECTONX.Library.BELSADEX.Sale;
using VECTONX.Library.Contact;
using VECTONX.Library.GPD.Contact;

namespace VECTONX.ViewModels.BELSADEX.Sale;

/// <summary>The plans of the shown date range in the work plan, on its own or for the first work of an order
/// (FlowWorkCollection), with the rights, code lists and lookups its form uses.</summary>
public class WorkPlanViewModel : ViewModelBase<WorkPlanCollection>
{
	private readonly IViewService _viewService;
	private DateTime _dateFrom = DateTime.Today, _dateTill = DateTime.Today;
	private List<WorkTypeEntry> _workTypes = new();

	public WorkPlanViewModel(IViewService viewService)
	{
		_viewService = viewService;
		RefreshCommand = CreateCommand("Refresh", _ => LoadAsync(), _ => Model != null);
	}

	public AsyncCommand RefreshCommand { get; }

	/// <summary>The works of the order the plan is made for; null on the work plan page.</summary>
	public FlowWorkCollection FlowWorkCollection { get; private set; }
	public bool IsStandalone => FlowWorkCollection == null;
	public DateTime DateFrom { get => _dateFrom; set => SetProperty(ref _dateFrom, value); }
	public DateTime DateTill { get => _dateTill; set => SetProperty(ref _dateTill, value); }

	public IEnumerable<DialEntry> OrderOutWorkFlagFullDial { get; private set; } = Array.Empty<DialEntry>();
	public WorkSourceDial WorkSourceDial { get; private set; } = new(Array.Empty<WorkSourceEntry>());
	public WorkTypeDial WorkTypeDial { get; private set; } = new(Array.Empty<WorkTypeEntry>());
	/// <summary>The work sources the plans are made in.</summary>
	public IEnumerable<WorkSourceEntry> WorkPlaceWorkSourceList => WorkSourceDial;

	/// <summary>Loads the plans of the day of the order's first work (else of today).</summary>
	public override async Task InitializeAsync(ParameterMap parameters)
	{
		FlowWorkCollection = parameters.Get<FlowWorkCollection>(nameof(FlowWorkCollection));
		OrderOutWorkFlagFullDial = await CodeTable.GetAsync<DialEntry>("OrderOutWorkFlagX");
		WorkSourceDial = new(await CodeTable.GetAsync<WorkSourceEntry>("WorkSourceX"));
		_workTypes = await CodeTable.GetAsync<WorkTypeEntry>("WorkTypeDialX");
		// The dial starts with the empty entry.
		WorkTypeDial = new(new[] { new WorkTypeEntry { ID = int.MinValue, Name = string.Empty } }.Concat(_workTypes));
		var start = FlowWorkCollection?.FirstOrDefault()?.DateTimeFrom ?? DateTime.MinValue;
		DateFrom = DateTill = start == DateTime.MinValue ? DateTime.Today : start.Date;
		await LoadAsync();
	}

	/// <summary>Loads the plans of the days from dateFrom to dateTill.</summary>
	public Task LoadModelRangeAsync(DateTime dateFrom, DateTime dateTill)
	{
		(DateFrom, DateTill) = (dateFrom, dateTill);
		return LoadAsync();
	}

	/// <summary>Loads the shown range again, on the context of the page that asked first.</summary>
	public Task RefreshModelAsync() => RunBusyOnFormContextAsync(LoadAsync);

	private async Task LoadAsync()
	{
		var model = await WorkPlanCollection.GetAsync(DateFrom, DateTill);
		// A plan the scheduler removes is deleted when it is saved.
		model.CollectionChanged += (_, e) =>
		{
			if (e.Action == NotifyCollectionChangedAction.Remove) foreach (WorkPlan plan in e.OldItems) plan.Delete();
		};
		Model = model;
		CommandManager.InvalidateRequerySuggested();
	}

	/// <summary>Plans are made on the page, or for a stored open order.</summary>
	public bool CanCreateWorkPlan() => IsStandalone || FlowWorkCollection.IDDoc != int.MinValue && FlowWorkCollection.Parent?.IDState == OrderOut.StateOpen;

	/// <summary>A plan of a closed order is kept; an order's work plan changes only the order's own plans.</summary>
	public bool CanEditWorkPlan(WorkPlan workPlan) => workPlan != null && !workPlan.IsReadOnly && (IsStandalone || workPlan.IsNew || workPlan.IDDoc == FlowWorkCollection.IDDoc);
	public bool CanChangeWorkPlanWorkSource(WorkPlan workPlan) => CanEditWorkPlan(workPlan);
	public bool CanDeleteWorkPlan(WorkPlan workPlan) => CanEditWorkPlan(workPlan);

	public Task SaveWorkPlanAsync(WorkPlan workPlan) => WorkPlanCollection.SaveAsync(workPlan);

	/// <summary>The order's first work takes the time, work source and work type of the order's first plan.</summary>
	public Task UpdateFlowWorkAsync()
	{
		var plan = Model.Where(p => p.IDDoc == FlowWorkCollection.IDDoc && !p.IsDeleted).OrderBy(p => p.DateTimeFrom).FirstOrDefault();
		if (plan != null && FlowWorkCollection.FirstOrDefault() is { } work)
		{
			work.IDWorkSource = plan.IDWorkSource;
			work.IDWorkType = plan.IDWorkType;
			work.DateTimeFrom = plan.DateTimeFrom;
			work.DateTimeTill = plan.DateTimeTill;
		}
		return Task.CompletedTask;
	}

	public string GetWorkTypeCode(int idWorkType) => _workTypes.FirstOrDefault(t => t.ID == idWorkType)?.Code;

	/// <summary>Registers a new vehicle of that plate: (vehicle, owner, plate, mileage, whether a mileage was given).</summary>
	public async Task<(int, int, string, int, bool)> CreatePartnerVehicleAsync(string spz) =>
		await _viewService.ShowView(new ViewCriteria("PartnerVehicleEdit", new ParameterMap
		{
			{ "IDContact", int.MinValue }, { "IDContactOwner", int.MinValue }, { "IDContactTypeOwner", int.MinValue }, { "IDPartnerOwner", int.MinValue },
			{ "IDPartnerType", int.MinValue }, { "OwnerName", string.Empty }, { "SPZ", spz },
		})) is PartnerVehicleEdit vehicle
			? (vehicle.IDContact, vehicle.PartnerVehicleLink.IDContactOwner, vehicle.SPZ, vehicle.KMState, vehicle.KMState != int.MinValue)
			: (int.MinValue, int.MinValue, null, int.MinValue, false);

	/// <summary>The vehicle chosen from the customer's vehicles: (vehicle, plate).</summary>
	public async Task<(int, string)> GetPartnerVehicleDataAsync(int[] idVehicleList) =>
		await _viewService.ShowView(new ViewCriteria("PartnerVehicleInfoPage", new ParameterMap { { "IDContactList", idVehicleList } })) is PartnerVehicleInfo chosen
			? (chosen.IDContact, chosen.SPZ) : (int.MinValue, null);

	/// <summary>The vehicle of that plate (chosen when several match): (vehicle, owner, plate, mileage, whether a mileage was found).</summary>
	public async Task<(int, int, string, int, bool)> GetPartnerVehicleDataAsync(string spz)
	{
		var found = await PartnerVehicleInfoCollection.SearchAsync(spz);
		var vehicle = found.Count == 1 ? found[0]
			: found.Count > 1 ? await _viewService.ShowView(new ViewCriteria("PartnerVehicleInfoPage", new ParameterMap { { "IDContactList", found.Select(v => v.IDContact).ToArray() } })) as PartnerVehicleInfo
			: null;
		return vehicle == null ? (int.MinValue, int.MinValue, null, int.MinValue, false)
			: (vehicle.IDContact, vehicle.IDContactOwner, vehicle.SPZ, vehicle.KMState, vehicle.KMState != int.MinValue);
	}

	/// <summary>The customer of that name (chosen when several match): (contact, name).</summary>
	public async Task<(int, string)> GetPartnerDataAsync(string name)
	{
		var found = await PartnerHintCollection.GetAsync(name, [3010], [1001, 1003], 0);
		if (found.Count == 1) return (found[0].IDContact, found[0].ContactName);
		if (found.Count > 1 && await _viewService.ShowView(new ViewCriteria("PartnerInfo", new ParameterMap
			{
				{ "ContactIDs", new XElement("Contacts", found.Select(h => new XElement("Contact", new XAttribute("IDContact", h.IDContact)))).ToString() },
				{ "AllowedRoles", new[] { 3010 } }, { "SearchedText", name },
			})) is PartnerInfo chosen)
			return (chosen.IDContact, chosen.Name);
		return (int.MinValue, null);
	}
}
