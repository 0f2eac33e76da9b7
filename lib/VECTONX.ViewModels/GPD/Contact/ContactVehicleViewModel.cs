/*
 * Supplies the vehicle form with code-table lists read through CodeTable.GetAsync. InitializeAsync
 * fills the five independent lists once. The series and model lists are filled on demand, each
 * filtered by the ID chosen one level up: the brand for series, the series for models.
 */
using AvalancheX;
using AvalancheX.Client;
using AvalancheX.Tools;
using VECTONX.Library;
using VECTONX.Library.Contact;
using VECTONX.Library.Core;

namespace VECTONX.ViewModels.GPD.Contact;

/// <summary>The vehicle form's code lists; the series and model lists follow the chosen brand and series.</summary>
public class ContactVehicleViewModel : ViewModelBase<ContactVehicle>
{
	public IEnumerable<CountryDialEntry> CountryDial { get; private set; } = Array.Empty<CountryDialEntry>();
	public IEnumerable<VehicleKindDialEntry> VehicleKindDial { get; private set; } = Array.Empty<VehicleKindDialEntry>();
	public IEnumerable<DialEntry> VehicleBodyworkDial { get; private set; } = Array.Empty<DialEntry>();
	public IEnumerable<DialEntry> VehicleBrandDial { get; private set; } = Array.Empty<DialEntry>();
	public IEnumerable<DialEntry> VehicleFuelDial { get; private set; } = Array.Empty<DialEntry>();
	public IEnumerable<VehicleModelSerieDialEntry> VehicleModelSerieDialEntries { get; private set; } = Array.Empty<VehicleModelSerieDialEntry>();
	public IEnumerable<VehicleModelDialEntry> VehicleModelDialEntries { get; private set; } = Array.Empty<VehicleModelDialEntry>();

	public override async Task InitializeAsync(ParameterMap parameters)
	{
		CountryDial = await CodeTable.GetAsync<CountryDialEntry>("CountryX");
		VehicleKindDial = await CodeTable.GetAsync<VehicleKindDialEntry>("VehicleKindX");
		VehicleBodyworkDial = await CodeTable.GetAsync<DialEntry>("VehicleBodyworkX");
		VehicleBrandDial = await CodeTable.GetAsync<DialEntry>("VehicleBrandX");
		VehicleFuelDial = await CodeTable.GetAsync<DialEntry>("VehicleFuelX");
	}

	/// <summary>
	/// Reads the VehicleModelSerieX table and keeps the rows whose IDVehicleBrand column equals the
	/// given ID. The result replaces the previous series list even when nothing matches.
	/// </summary>
	public async Task EnsureVehicleModelSerieDialLoaded(int idVehicleBrand) =>
		VehicleModelSerieDialEntries = await CodeTable.GetAsync<VehicleModelSerieDialEntry>("VehicleModelSerieX", r => r.GetInt("IDVehicleBrand") == idVehicleBrand);

	/// <summary>
	/// Keeps the VehicleModelX rows whose IDVehicleModelSerie equals the given ID. Choosing another
	/// brand does not touch this list, so the earlier models stay until this runs again.
	/// </summary>
	public async Task EnsureVehicleModelDialLoaded(int idVehicleModelSerie) =>
		VehicleModelDialEntries = await CodeTable.GetAsync<VehicleModelDialEntry>("VehicleModelX", r => r.GetInt("IDVehicleModelSerie") == idVehicleModelSerie);
}
