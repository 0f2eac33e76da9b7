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
using VECTONX.Library.Sale;
using VECTONX.ViewModels.BELSADEX.Models;

namespace VECTONX.ViewModels.BELSADEX.Sale;

/// <summary>An order with its commands: save, refresh, close, delete, its customer and vehicle, stored tyres.</summary>
public class OrderOutViewModel : ViewModelBase<OrderOut>
{
	private const int CzechRepublic = 53;
	private readonly IViewService _viewService;
	private List<DialEntry> _stateDial = new(), _workSourceDial = new(), _workTypeDial = new();

	public OrderOutViewModel(IViewService viewService)
	{
		_viewService = viewService;
		SaveCommand = CreateCommand("Save", _ => Model.SaveAsync(), _ => Model?.IsDirty == true && Model.IsValid && Model.FlowWorkCollection.All(w => w.IsValid));
		RefreshCommand = CreateCommand("Refresh", async _ => SetModel(Model.IsNew ? OrderOut.New() : await OrderOut.GetAsync(Model.IDDoc)), _ => Model != null);
		CloseDocCommand = CreateCommand("Close document", _ => Model.CloseAsync(), _ => Model is { IsNew: false, IsDirty: false, IDState: OrderOut.StateOpen });
		DeleteDocCommand = CreateCommand("Delete document", _ => Model.DeleteAsync(), _ => Model is { IsNew: false, IDState: OrderOut.StateOpen });
		OpenOrderOutFlowStoreExternalCommand = CreateCommand("Stored tyres", _ =>
			_viewService.ShowView(new ViewCriteria("OrderOutFlowStoreExternal", new ParameterMap { { "ViewModel", this } })), _ => Model != null);
		SetOrderOutDocContactRoleCustomerCommand = CreateCommand("Set customer", p =>
		{
			Model.SetCustomer(((DocContactRoleCustomerData)p).IDContact);
			return Task.CompletedTask;
		}, p => p is DocContactRoleCustomerData && CanChangePartnerCustomer());
		SetOrderOutDocContactRoleVehicleCommand = CreateCommand("Set vehicle", p =>
		{
			SetVehicle(((DocContactRoleVehicleData)p).IDContact, ((DocContactRoleVehicleData)p).IDContactOwner);
			return Task.CompletedTask;
		}, p => p is DocContactRoleVehicleData && Model?.CanEditVehicle == true);
		CreatePartnerVehicleCommand = CreateCommand("New vehicle", async _ =>
		{
			if (await OpenVehicleEditAsync(int.MinValue) is { } vehicle) SetVehicle(vehicle.IDContact, vehicle.PartnerVehicleLink.IDContactOwner);
		}, _ => Model?.CanEditVehicle == true);
		OpenPartnerVehicleEditCommand = CreateCommand("Edit vehicle", async _ =>
		{
			if (await OpenVehicleEditAsync(Model.IDContactVehicle) is { } vehicle) SetVehicle(vehicle.IDContact, vehicle.PartnerVehicleLink.IDContactOwner);
		}, _ => Model?.HasDocContactRoleVehicle == true);
		CreatePartnerCustomerCommand = CreateCommand("New customer", async _ =>
		{
			if (await OpenCompanyEditAsync(int.MinValue, CzechRepublic, (int)ObjectTypeEnum.Client) is { } company) Model.SetCustomer(company.IDContact);
		}, _ => CanChangePartnerCustomer());
		OpenPartnerCustomerEditCommand = CreateCommand("Edit customer", async _ =>
		{
			if (await OpenCompanyEditAsync(Model.IDContactCustomer, int.MinValue, int.MinValue) is { } company) Model.SetCustomer(company.IDContact);
		}, _ => (ObjectType)(Model?.Customer.IDObjectType ?? 0) is ObjectType.ContactCompany or ObjectType.ContactCompanyLite);
		OpenPartnerVehicleInfoCommand = CreateCommand("Customer's vehicles", async _ =>
		{
			var vehicles = (await PartnerVehicleInfoCollection.SearchAsync(string.Empty)).Where(v => v.IDContactOwner == Model.IDContactCustomer).Select(v => v.IDContact).ToArray();
			if (await _viewService.ShowView(new ViewCriteria("PartnerVehicleInfoPage", new ParameterMap { { "IDContactList", vehicles } })) is PartnerVehicleInfo chosen)
				SetVehicle(chosen.IDContact, chosen.IDContactOwner);
		}, _ => Model?.IDContactCustomer != int.MinValue && Model.CanEditVehicle);
	}

	public AsyncCommand SaveCommand { get; }
	public AsyncCommand RefreshCommand { get; }
	public AsyncCommand CloseDocCommand { get; }
	public AsyncCommand DeleteDocCommand { get; }
	public AsyncCommand OpenOrderOutFlowStoreExternalCommand { get; }
	public AsyncCommand SetOrderOutDocContactRoleCustomerCommand { get; }
	public AsyncCommand SetOrderOutDocContactRoleVehicleCommand { get; }
	public AsyncCommand CreatePartnerVehicleCommand { get; }
	public AsyncCommand OpenPartnerVehicleEditCommand { get; }
	public AsyncCommand CreatePartnerCustomerCommand { get; }
	public AsyncCommand OpenPartnerCustomerEditCommand { get; }
	public AsyncCommand OpenPartnerVehicleInfoCommand { get; }

	public Dial<WebShopEntry> ContactWebShopSettingDial { get; private set; } = new(Array.Empty<WebShopEntry>());
	public IEnumerable<DialEntry> OrderOutWorkFlagFullDial { get; private set; } = Array.Empty<DialEntry>();

	/// <summary>Loads the order IDDoc, or a new one for int.MinValue.</summary>
	public override async Task InitializeAsync(ParameterMap parameters)
	{
		_stateDial = await CodeTable.GetAsync<DialEntry>("StateX");
		_workSourceDial = await CodeTable.GetAsync<DialEntry>("WorkSourceX");
		_workTypeDial = await CodeTable.GetAsync<DialEntry>("WorkTypeDialX");
		ContactWebShopSettingDial = new(await CodeTable.GetAsync<WebShopEntry>("ContactWebShopSettingX"));
		OrderOutWorkFlagFullDial = await CodeTable.GetAsync<DialEntry>("OrderOutWorkFlagX");
		int idDoc = parameters.Get("IDDoc", int.MinValue);
		SetModel(idDoc == int.MinValue ? OrderOut.New() : await OrderOut.GetAsync(idDoc));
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

	private async Task<ContactCompany> OpenCompanyEditAsync(int idContact, int idCountry, int idPartnerType) =>
		await _viewService.ShowView(new ViewCriteria("PartnerCompanyEdit", new ParameterMap
		{
			{ "IDContact", idContact }, { "IDCountry", idCountry }, { "IDPartnerType", idPartnerType }, { "NumID", null },
		})) as ContactCompany;

	private void SetModel(OrderOut order)
	{
		order.PropertyChanged += (_, _) => CommandManager.InvalidateRequerySuggested();
		order.ErrorsChanged += (_, _) => CommandManager.InvalidateRequerySuggested();
		Model = order;
		CommandManager.InvalidateRequerySuggested();
	}
}
