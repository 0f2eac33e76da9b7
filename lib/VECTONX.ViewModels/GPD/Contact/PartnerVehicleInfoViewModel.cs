using AvalancheX;
using AvalancheX.Client;
using AvalancheX.Client.Components;
using AvalancheX.Client.Interfaces;
using VECTONX.Library;
using VECTONX.Library.Contact;
using VECTONX.Library.GPD.Contact;

namespace VECTONX.ViewModels.GPD.Contact;

/// <summary>A list of vehicles with the current one, which can be opened in the vehicle editor.</summary>
public class PartnerVehicleInfoViewModel : ViewModelBase<PartnerVehicleInfoCollection>
{
	private PartnerVehicleInfo _currentPartnerVehicleInfo;
	private List<VehicleKindDialEntry> _vehicleKindDial = new();

	public PartnerVehicleInfoViewModel(IViewService viewService)
	{
		OpenPartnerVehicleEditCommand = CreateCommand("Edit vehicle", async _ =>
		{
			var current = CurrentPartnerVehicleInfo;
			var saved = await viewService.ShowView(new ViewCriteria("PartnerVehicleEdit", new ParameterMap { { "IDContact", current.IDContact } })) as PartnerVehicleEdit;
			if (saved == null) return;
			// The row is read again so the list shows the saved data; the saved record stays on it.
			await LoadModelAsync(Model.Select(i => i.IDContact).ToArray());
			CurrentPartnerVehicleInfo = Model.FirstOrDefault(i => i.IDContact == current.IDContact);
			if (CurrentPartnerVehicleInfo != null) CurrentPartnerVehicleInfo.Partner = saved;
		}, _ => CurrentPartnerVehicleInfo != null);
	}

	public PartnerVehicleInfo CurrentPartnerVehicleInfo
	{
		get => _currentPartnerVehicleInfo;
		set { if (SetProperty(ref _currentPartnerVehicleInfo, value)) CommandManager.InvalidateRequerySuggested(); }
	}

	/// <summary>Opens the current vehicle in the vehicle editor; a saved vehicle is left in CurrentPartnerVehicleInfo.Partner.</summary>
	public AsyncCommand OpenPartnerVehicleEditCommand { get; }

	public override async Task InitializeAsync(ParameterMap parameters)
	{
		_vehicleKindDial = await CodeTable.GetAsync<VehicleKindDialEntry>("VehicleKindX");
		await LoadModelAsync(parameters.Get("IDContactList", Array.Empty<int>()));
	}

	public async Task LoadModelAsync(int[] idContactList) => Model = await PartnerVehicleInfoCollection.GetAsync(idContactList, int.MinValue);

	public string GetVehicleKindName(int idVehicleKind) => _vehicleKindDial.FirstOrDefault(e => e.ID == idVehicleKind)?.Name;
}
