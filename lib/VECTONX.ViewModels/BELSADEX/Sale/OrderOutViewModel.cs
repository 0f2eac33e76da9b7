/*
 * Drives the order form: it loads lookup lists and a new or stored order, exposes commands for the
 * order, its customer, its vehicle and its lines, and saves after most line changes. Every
 * command's enabled state comes from the order, so each model change, added line and save calls
 * CommandManager.InvalidateRequerySuggested to re-evaluate them. Dialogs open through
 * IViewService, and their results are written into the order only when they have the expected
 * type. The line commands save through SaveModelAsync, which stores only a valid order.
 */
using AvalancheX;
using AvalancheX.Client;
using AvalancheX.Client.Components;
using AvalancheX.Client.Interfaces;
using AvalancheX.Tools;
using BRATEREX.Enumerations;
using VECTONX.Library;
using VECTONX.Library.BELSADEX.Sale;
using VECTONX.Library.Contact;
using VECTONX.Library.Core;
using VECTONX.Library.GPD.Contact;
using VECTONX.Library.GPD.Sale;
using VECTONX.Library.Sale;
using VECTONX.ViewModels.BELSADEX.Models;

namespace VECTONX.ViewModels.BELSADEX.Sale;

/// <summary>An order with its commands: save, refresh, close, delete, its customer and vehicle, stored tyres.</summary>
public partial class OrderOutViewModel : ViewModelBase<OrderOut>
{
	/// <summary>
	/// Default country given to the company editor when a new customer is created.
	/// </summary>
	private const int CzechRepublic = 53;
	private readonly IViewService _viewService;
	private List<DialEntry> _stateDial = new(), _workTypeDial = new(), _storeTypeDial = new(), _b2cStateDial = new();
	private List<WorkSourceEntry> _workSourceDial = new();
	/// <summary>
	/// A snapshot of the StoreX rows taken in InitializeAsync; the store lookups below read only
	/// this copy.
	/// </summary>
	private List<Server.Row> _stores = new();
	private OrderOutFlow _currentOrderOutFlow;

	public OrderOutViewModel(IViewService viewService)
	{
		_viewService = viewService;
		// Enabled only for a dirty order whose own and work validations pass, the same test
		// SaveModelAsync makes without the dirty check.
		SaveCommand = CreateCommand("Save", _ => Model.SaveAsync(), _ => Model?.IsDirty == true && Model.IsValid && Model.FlowWorkCollection.All(w => w.IsValid));
		// A new order is replaced by a fresh new one, dropping its edits; a stored one is read
		// again by IDDoc, and SetModel hooks the change events of the new instance.
		RefreshCommand = CreateCommand("Refresh", async _ => SetModel(Model.IsNew ? OrderOut.New() : await OrderOut.GetAsync(Model.IDDoc)), _ => Model != null);
		// Unlike deleting, closing also requires that the order has no unsaved edits.
		CloseDocCommand = CreateCommand("Close document", _ => Model.CloseAsync(), _ => Model is { IsNew: false, IsDirty: false, IDState: OrderOut.StateOpen });
		DeleteDocCommand = CreateCommand("Delete document", _ => Model.DeleteAsync(), _ => Model is { IsNew: false, IDState: OrderOut.StateOpen });
		// The dialog works on this view model, so the command does not wait for it (a waiting command keeps the view model busy).
		OpenOrderOutFlowStoreExternalCommand = CreateCommand("Stored tyres", _ =>
		{
			_ = _viewService.ShowView(new ViewCriteria("OrderOutFlowStoreExternal", new ParameterMap { { "ViewModel", this } }));
			return Task.CompletedTask;
		}, _ => Model != null);
		// The order's first work is planned in the work plan; accepting it takes the plan's time into the work.
		OpenWorkPlanCommand = CreateCommand("Work plan", async _ =>
		{
			if (await _viewService.ShowView(new ViewCriteria("WorkPlan", new ParameterMap { { "FlowWorkCollection", Model.FlowWorkCollection } })) is true)
				await SaveModelAsync();
		}, _ => Model is { IsNew: false, IDState: OrderOut.StateOpen });
		SetOrderOutDocContactRoleCustomerCommand = CreateCommand("Set customer", p =>
		{
			// The parameter's IDContact becomes the customer; the command is enabled only while
			// IDContactCustomer can be written.
			Model.SetCustomer(((DocContactRoleCustomerData)p).IDContact);
			return Task.CompletedTask;
		}, p => p is DocContactRoleCustomerData && CanChangePartnerCustomer());
		SetOrderOutDocContactRoleVehicleCommand = CreateCommand("Set vehicle", p =>
		{
			// Setting a vehicle also makes its owner the customer when the order has none yet.
			SetVehicle(((DocContactRoleVehicleData)p).IDContact, ((DocContactRoleVehicleData)p).IDContactOwner);
			return Task.CompletedTask;
		}, p => p is DocContactRoleVehicleData && Model?.CanEditVehicle == true);
		CreatePartnerVehicleCommand = CreateCommand("New vehicle", async _ =>
		{
			// int.MinValue opens the editor for a new vehicle; a returned vehicle is set on the
			// order together with its owner from the owner link.
			if (await OpenVehicleEditAsync(int.MinValue) is { } vehicle) SetVehicle(vehicle.IDContact, vehicle.PartnerVehicleLink.IDContactOwner);
		}, _ => Model?.CanEditVehicle == true);
		OpenPartnerVehicleEditCommand = CreateCommand("Edit vehicle", async _ =>
		{
			if (await OpenVehicleEditAsync(Model.IDContactVehicle) is { } vehicle) SetVehicle(vehicle.IDContact, vehicle.PartnerVehicleLink.IDContactOwner);
		}, _ => Model?.HasDocContactRoleVehicle == true);
		CreatePartnerCustomerCommand = CreateCommand("New customer", async _ =>
		{
			// A new customer is created as a company with CzechRepublic and the Client partner
			// type preset; only a ContactCompany result is used.
			if (await OpenCompanyEditAsync(int.MinValue, CzechRepublic, (int)ObjectTypeEnum.Client) is { } company) Model.SetCustomer(company.IDContact);
		}, _ => CanChangePartnerCustomer());
		OpenPartnerCustomerEditCommand = CreateCommand("Edit customer", async _ =>
		{
			// Editing passes int.MinValue for country and partner type and sets the returned
			// company as the customer again.
			if (await OpenCompanyEditAsync(Model.IDContactCustomer, int.MinValue, int.MinValue) is { } company) Model.SetCustomer(company.IDContact);
		}, _ => (ObjectType)(Model?.Customer.IDObjectType ?? 0) is ObjectType.ContactCompany or ObjectType.ContactCompanyLite);
		OpenPartnerVehicleInfoCommand = CreateCommand("Customer's vehicles", async _ =>
		{
			// Fetches all partner vehicles with an empty search text and keeps those owned by the
			// customer; the selector is limited to their IDs.
			var vehicles = (await PartnerVehicleInfoCollection.SearchAsync(string.Empty)).Where(v => v.IDContactOwner == Model.IDContactCustomer).Select(v => v.IDContact).ToArray();
			if (await _viewService.ShowView(new ViewCriteria("PartnerVehicleInfoPage", new ParameterMap { { "IDContactList", vehicles } })) is PartnerVehicleInfo chosen)
				SetVehicle(chosen.IDContact, chosen.IDContactOwner);
		}, _ => Model?.IDContactCustomer != int.MinValue && Model.CanEditVehicle);
		AddFlowItemServiceCommand = CreateCommand("Add service items", async _ =>
		{
			// The catalogue opens with the order's currency, customer and date; any result other
			// than a FlowItemServiceInfo array ends the command without changes.
			if (await _viewService.ShowView(new ViewCriteria("FlowItemServiceInfo", new ParameterMap
			{
				{ "IDItemSortiment", int.MinValue }, { "IDOrderingType", int.MinValue }, { "IDCurrency", Model.IDCurrency },
				{ "IDContactCustomer", Model.IDContactCustomer }, { "IDTaxRule", int.MinValue }, { "VATDate", Model.DocDate },
			})) is not FlowItemServiceInfo[] items) return;
			// Items with an amount of zero or less are skipped; each added line looks up its unit
			// name in UnitX and gets null when the unit is unknown.
			foreach (var item in items.Where(i => i.Amount > 0))
			{
				var unit = await CodeTable.GetAsync<DialEntry>("UnitX", r => r.ID == item.IDUnit);
				AddFlow(new OrderOutFlow
				{
					IDItem = item.ID, IsService = true, ItemName = item.ItemName, ItemCode = item.ItemCode, UnitName = unit.FirstOrDefault()?.Name,
					Amount = item.Amount, VATRate = item.VATRate, StorePrice = item.StorePrice, RewardUnit = item.RewardUnit, PriceUnitExclVATExternal = item.PriceUnit,
				});
			}
			await SaveModelAsync();
		}, _ => CanChangeFlows);
		// Adds a general service line with amount 1 and saves; the article command below does the
		// same without IsService.
		AddGeneralServiceOrderOutFlowCommand = CreateCommand("Add general service", _ =>
			AddGeneralFlowAsync(new OrderOutFlow { IsService = true, ItemName = "General service", ItemCode = "GEN-S", UnitName = "h", Amount = 1, VATRate = 21 }), _ => CanChangeFlows);
		AddGeneralArticleOrderOutFlowCommand = CreateCommand("Add general article", _ =>
			AddGeneralFlowAsync(new OrderOutFlow { ItemName = "General article", ItemCode = "GEN-A", UnitName = "pcs", Amount = 1, VATRate = 21 }), _ => CanChangeFlows);
		DeleteFlowCommand = CreateCommand("Delete line", async p =>
		{
			Model.RemoveFlow((OrderOutFlow)p);
			// The removed line is no longer current, so commands bound to CurrentOrderOutFlow turn
			// off before the save.
			CurrentOrderOutFlow = null;
			await SaveModelAsync();
		}, p => p is OrderOutFlow && CanChangeFlows);
		SetOrderOutFlowWorkSourceCommand = CreateCommand("Work sources", async p =>
		{
			var flow = (OrderOutFlow)p;
			// A fresh dial marks the sources the line already has, so the dialog opens with them
			// selected.
			var dial = new WorkSourceDial(_workSourceDial.Select(w => new WorkSourceEntry { ID = w.ID, Name = w.Name, IsSelected = flow.IDWorkSourceList.Contains(w.ID) }));
			// A service line may apply the choice to all lines or to itself; an article line only
			// offers All.
			var targets = flow.IsService ? new[] { "All", "Current" } : new[] { "All" };
			if (await _viewService.ShowView(new ViewCriteria("OrderOutFlowWorkSource", new ParameterMap
			{
				{ "WorkSourceList", dial }, { "TargetList", targets }, { "Title", SetOrderOutFlowWorkSourceCommand.Name },
			})) is not ValueTuple<bool, string, int[]> { Item1: true } result) return;
			// Only an accepted (bool, string, int[]) result gets this far. With All, every service
			// main line gets the sources, and an article line that started the command is not
			// changed itself.
			foreach (var line in result.Item2 == "All" ? Model.FlowCollection.Where(f => f.IsService && f.IsMainFlow) : new[] { flow })
				line.IDWorkSourceList = result.Item3;
			await SaveModelAsync();
		}, p => p is OrderOutFlow && CanChangeFlows);
		OpenOrderOutFlowItemDescrAltCommand = CreateCommand("Alternative description", async _ =>
		{
			await _viewService.ShowView(new ViewCriteria("OrderOutFlowItemDescrAlt", new ParameterMap { { "OrderOut", Model }, { "OrderOutFlow", CurrentOrderOutFlow } }));
			// Saves only when the dialog changed the order.
			if (Model.IsDirty) await SaveModelAsync();
		}, _ => CurrentOrderOutFlow != null);
		CreateStoreExternalCommands();
		CreateSupplierExternalStoreInCommand = CreateCommand("Receive in store", async p =>
		{
			// Enabled only for a saved line in a store flagged IsSupplierExternal whose B2C state
			// is not yet OrderOut.StoredInStateCode.
			Model.ReceiveInStore((OrderOutFlow)p);
			await SaveModelAsync();
		}, p => p is OrderOutFlow { IsNew: false } flow && IsSupplierExternal(flow.IDStore) && flow.B2CFlowStateCode != OrderOut.StoredInStateCode);
	}

	/// <summary>
	/// Line commands depend on whether the order reports FlowCollection as writable.
	/// </summary>
	private bool CanChangeFlows => Model?.CanWriteProperty(nameof(OrderOut.FlowCollection)) == true;

	public AsyncCommand SaveCommand { get; }
	public AsyncCommand RefreshCommand { get; }
	public AsyncCommand CloseDocCommand { get; }
	public AsyncCommand DeleteDocCommand { get; }
	public AsyncCommand OpenOrderOutFlowStoreExternalCommand { get; }
	public AsyncCommand OpenWorkPlanCommand { get; }
	public AsyncCommand SetOrderOutDocContactRoleCustomerCommand { get; }
	public AsyncCommand SetOrderOutDocContactRoleVehicleCommand { get; }
	public AsyncCommand CreatePartnerVehicleCommand { get; }
	public AsyncCommand OpenPartnerVehicleEditCommand { get; }
	public AsyncCommand CreatePartnerCustomerCommand { get; }
	public AsyncCommand OpenPartnerCustomerEditCommand { get; }
	public AsyncCommand OpenPartnerVehicleInfoCommand { get; }
	public AsyncCommand AddFlowItemServiceCommand { get; }
	public AsyncCommand AddGeneralServiceOrderOutFlowCommand { get; }
	public AsyncCommand AddGeneralArticleOrderOutFlowCommand { get; }
	public AsyncCommand DeleteFlowCommand { get; }
	public AsyncCommand SetOrderOutFlowWorkSourceCommand { get; }
	public AsyncCommand OpenOrderOutFlowItemDescrAltCommand { get; }
	public AsyncCommand CreateSupplierExternalStoreInCommand { get; }

	/// <summary>The line chosen in the order's line grid.</summary>
	public OrderOutFlow CurrentOrderOutFlow
	{
		get => _currentOrderOutFlow;
		// Commands are re-evaluated only when the current line actually changes.
		set { if (SetProperty(ref _currentOrderOutFlow, value)) CommandManager.InvalidateRequerySuggested(); }
	}

	public Dial<CurrencyEntry> CurrencyDial { get; private set; } = new(Array.Empty<CurrencyEntry>());

	public Dial<WebShopEntry> ContactWebShopSettingDial { get; private set; } = new(Array.Empty<WebShopEntry>());
	public IEnumerable<DialEntry> OrderOutWorkFlagFullDial { get; private set; } = Array.Empty<DialEntry>();

	/// <summary>Loads the order IDDoc, or a new one for int.MinValue.</summary>
	public override async Task InitializeAsync(ParameterMap parameters)
	{
		_stateDial = await CodeTable.GetAsync<DialEntry>("StateX");
		_workSourceDial = await CodeTable.GetAsync<WorkSourceEntry>("WorkSourceX");
		_storeTypeDial = await CodeTable.GetAsync<DialEntry>("StoreTypeX");
		_b2cStateDial = await CodeTable.GetAsync<DialEntry>("B2COrderStateX");
		_stores = Server.Database.Current["StoreX"].Rows.ToList();
		CurrencyDial = new(await CodeTable.GetAsync<CurrencyEntry>("CurrencyX"));
		_workTypeDial = await CodeTable.GetAsync<DialEntry>("WorkTypeDialX");
		ContactWebShopSettingDial = new(await CodeTable.GetAsync<WebShopEntry>("ContactWebShopSettingX"));
		OrderOutWorkFlagFullDial = await CodeTable.GetAsync<DialEntry>("OrderOutWorkFlagX");
		// The model is set last, so lookup lists and store data are loaded before commands are
		// first re-evaluated for it.
		await InitializeStoreExternalAsync();
		int idDoc = parameters.Get("IDDoc", int.MinValue);
		SetModel(idDoc == int.MinValue ? OrderOut.New() : await OrderOut.GetAsync(idDoc));
	}

	/// <summary>Stores the order when it is valid (a new order without a customer waits for one).</summary>
	public async Task SaveModelAsync()
	{
		if (Model.IsValid && Model.FlowWorkCollection.All(w => w.IsValid)) await Model.SaveAsync();
		// Commands are re-evaluated even when an invalid order is not stored.
		CommandManager.InvalidateRequerySuggested();
	}

	/// <summary>
	/// Names of the line's sources in the order of the source list, joined with ", "; null for no
	/// line and an empty string when it has none.
	/// </summary>
	public string GetWorkSourceDescription(OrderOutFlow flow) =>
		flow == null ? null : string.Join(", ", _workSourceDial.Where(w => flow.IDWorkSourceList.Contains(w.ID)).Select(w => w.Name));

	public bool IsSupplierExternal(int idStore) => _stores.FirstOrDefault(s => s.ID == idStore)?.GetBool("IsSupplierExternal") == true;

	/// <summary>
	/// Resolves the store's IDStoreType through the store snapshot and then its name; null when
	/// either is unknown.
	/// </summary>
	public string GetStoreTypeName(int idStore) => _storeTypeDial.FirstOrDefault(t => t.ID == _stores.FirstOrDefault(s => s.ID == idStore)?.GetInt("IDStoreType"))?.Name;

	public string GetB2COrderStateName(string b2cFlowStateCode) => _b2cStateDial.FirstOrDefault(s => s.Code == b2cFlowStateCode)?.Name;

	private void AddFlow(OrderOutFlow flow)
	{
		// Each added line re-evaluates commands on any change, since saving and the line commands
		// depend on its values.
		flow.PropertyChanged += (_, _) => CommandManager.InvalidateRequerySuggested();
		CurrentOrderOutFlow = Model.AddFlow(flow);
	}

	private Task AddGeneralFlowAsync(OrderOutFlow flow)
	{
		AddFlow(flow);
		return SaveModelAsync();
	}

	public bool CanChangePartnerCustomer() => Model?.CanWriteProperty(nameof(OrderOut.IDContactCustomer)) == true;

	public string GetStateName(int idState) => _stateDial.FirstOrDefault(e => e.ID == idState)?.Name;
	public string GetWorkSourceName(int idWorkSource) => _workSourceDial.FirstOrDefault(e => e.ID == idWorkSource)?.Name;
	public string GetWorkTypeName(int idWorkType) => _workTypeDial.FirstOrDefault(e => e.ID == idWorkType)?.Name;

	/// <summary>Makes the vehicle the order's; its owner becomes the customer of an order that has none.</summary>
	private void SetVehicle(int idVehicle, int idContactOwner)
	{
		Model.SetVehicle(idVehicle);
		if (Model.IDContactCustomer == int.MinValue && idContactOwner != int.MinValue) Model.SetCustomer(idContactOwner);
	}

	/// <summary>
	/// int.MinValue asks for a new vehicle; the editor is preset with the current customer as owner
	/// and an empty SPZ, and a result of another type gives null.
	/// </summary>
	private async Task<PartnerVehicleEdit> OpenVehicleEditAsync(int idContact) =>
		await _viewService.ShowView(new ViewCriteria("PartnerVehicleEdit", new ParameterMap
		{
			{ "IDContact", idContact },
			{ "IDContactOwner", Model.IDContactCustomer },
			{ "IDContactTypeOwner", Model.Customer.IDObjectType },
			{ "IDPartnerOwner", Model.IDContactCustomer },
			{ "IDPartnerType", int.MinValue },
			{ "OwnerName", Model.Customer.Name ?? string.Empty },
			{ "SPZ", string.Empty },
		})) as PartnerVehicleEdit;

	/// <summary>
	/// Gives null when the editor returns anything other than a ContactCompany.
	/// </summary>
	private async Task<ContactCompany> OpenCompanyEditAsync(int idContact, int idCountry, int idPartnerType) =>
		await _viewService.ShowView(new ViewCriteria("PartnerCompanyEdit", new ParameterMap
		{
			{ "IDContact", idContact }, { "IDCountry", idCountry }, { "IDPartnerType", idPartnerType }, { "NumID", null },
		})) as ContactCompany;

	private void SetModel(OrderOut order)
	{
		// Both value and validation changes re-evaluate the commands, since their enabled state
		// reads IsDirty and IsValid.
		order.PropertyChanged += (_, _) => CommandManager.InvalidateRequerySuggested();
		order.ErrorsChanged += (_, _) => CommandManager.InvalidateRequerySuggested();
		Model = order;
		CommandManager.InvalidateRequerySuggested();
	}
}
