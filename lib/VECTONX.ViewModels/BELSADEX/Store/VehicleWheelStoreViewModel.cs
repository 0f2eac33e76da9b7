/*
 * Lists stored wheel sets and turns their season, disc type and location keys into text through
 * three code lists loaded in InitializeAsync.
 */
using AvalancheX;
using AvalancheX.Client;
using AvalancheX.Client.Components;
using AvalancheX.Client.Interfaces;
using AvalancheX.Components;
using AvalancheX.Tools;
using VECTONX.Library.Store;

namespace VECTONX.ViewModels.BELSADEX.Store;

public class VehicleWheelStoreViewModel : ViewModelBase<VehicleWheelStoreCollection>
{
	private Dial _seasonDial, _discTypeDial, _contactLocationDial;

	public VehicleWheelStoreViewModel(IViewService viewService)
	{
		// The command has no enable condition; its parameter must be a VehicleWheelStore, whose
		// IDVehicle opens the vehicle editor.
		OpenPartnerVehicleEditCommand = CreateCommand("Edit vehicle", p =>
			viewService.ShowView(new ViewCriteria("PartnerVehicleEdit", new ParameterMap { { "IDContact", ((VehicleWheelStore)p).IDVehicle } })));
	}

	/// <summary>Opens the vehicle editor for the vehicle of the given stored set.</summary>
	public AsyncCommand OpenPartnerVehicleEditCommand { get; }

	public override async Task InitializeAsync(ParameterMap parameters)
	{
		_seasonDial = (Dial)await ToolSupport.GetDialAsync("SeasonX");
		_discTypeDial = (Dial)await ToolSupport.GetDialAsync("DiscTypeX");
		_contactLocationDial = (Dial)await ToolSupport.GetDialAsync("ContactLocationX");
	}

	/// <summary>
	/// All three lookups give null before InitializeAsync or for an unknown key; seasons and
	/// locations are matched by ID, disc types by Code, and the location gives its code, not its
	/// name.
	/// </summary>
	public string GetSeasonName(int idSeason) => _seasonDial?.GetEntry("ID", idSeason)?.Name;
	public string GetDiscTypeName(string discTypeCode) => _discTypeDial?.GetEntry("Code", discTypeCode)?.Name;
	public string GetContactLocationCode(int idContactLocation) => _contactLocationDial?.GetEntry("ID", idContactLocation)?.Code;
}
