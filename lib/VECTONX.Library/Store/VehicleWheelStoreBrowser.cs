using AvalancheX.Business;

namespace VECTONX.Library.Store;

/// <summary>The filter of the stored-wheels browser and the sets it found.</summary>
public class VehicleWheelStoreBrowser : BusinessBase
{
	private string _spzFilter;
	private int _treadDepthLessThen = int.MinValue;
	private string _vehicleOwnerName;
	private VehicleWheelStoreCollection _collection = VehicleWheelStoreCollection.Empty();

	public string SPZFilter { get => _spzFilter; set => SetProperty(ref _spzFilter, value); }
	/// <summary>Only sets with less tread than this (mm); int.MinValue = no limit.</summary>
	public int TreadDepthLessThen { get => _treadDepthLessThen; set => SetProperty(ref _treadDepthLessThen, value); }
	public string VehicleOwnerName { get => _vehicleOwnerName; set => SetProperty(ref _vehicleOwnerName, value); }
	public VehicleWheelStoreCollection Collection { get => _collection; private set => SetProperty(ref _collection, value); }

	public async Task SearchAsync() => Collection = await VehicleWheelStoreCollection.GetAsync(this);
}
