/*
 * Creates a new VehicleWheelStoreBrowser on every initialization and leaves the search itself to
 * that model; the command adds no enabled condition of its own.
 */
using AvalancheX;
using AvalancheX.Client;
using AvalancheX.Client.Components;
using VECTONX.Library.Store;

namespace VECTONX.ViewModels.GPD.Store;

public class VehicleWheelStoreBrowserViewModel : ViewModelBase<VehicleWheelStoreBrowser>
{
	public VehicleWheelStoreBrowserViewModel()
	{
		// Model is read when the command runs, so the command uses the browser that
		// InitializeAsync created last.
		SearchCommand = CreateCommand("Search", _ => Model.SearchAsync());
	}

	/// <summary>Loads the stored wheel sets that match the filter into Model.Collection.</summary>
	public AsyncCommand SearchCommand { get; }

	public override Task InitializeAsync(ParameterMap parameters)
	{
		Model = new VehicleWheelStoreBrowser();
		return Task.CompletedTask;
	}
}
