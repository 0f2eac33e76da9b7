using AvalancheX;
using AvalancheX.Client;
using AvalancheX.Client.Components;
using AvalancheX.Tools;
using VECTONX.Library;
using VECTONX.Library.BELSADEX.Item;

namespace VECTONX.ViewModels.BELSADEX.Item;

/// <summary>The service item catalogue as a tree.</summary>
public class ServiceItemLiteViewModel : ViewModelBase<ServiceItemLiteCollection>
{
	private List<DialEntry> _unitDial = new();

	public override async Task InitializeAsync(ParameterMap parameters)
	{
		_unitDial = await CodeTable.GetAsync<DialEntry>("UnitX");
		Model = await ServiceItemLiteCollection.GetAsync();
	}

	public string GetUnitName(int idUnit) => _unitDial.FirstOrDefault(u => u.ID == idUnit)?.Name;
}

/// <summary>One service item to edit: its service kinds and its saving.</summary>
public class ServiceItemLiteEditViewModel : ViewModelBase<ServiceItemLite>
{
	public ServiceItemLiteEditViewModel()
	{
		SaveCommand = CreateCommand("Save", _ => Model.SaveAsync(), _ => Model is { IsDirty: true, IsValid: true } && Model.ItemPropCollection.All(p => p.IsValid));
	}

	public AsyncCommand SaveCommand { get; }

	public IEnumerable<DialEntry> ItemServiceKindDial { get; private set; } = Array.Empty<DialEntry>();

	public override async Task InitializeAsync(ParameterMap parameters)
	{
		ItemServiceKindDial = await CodeTable.GetAsync<DialEntry>("ItemServiceKindX");
		var item = parameters.Get<ServiceItemLite>(nameof(ServiceItemLite));
		// The editor is initialized again whenever its page draws; the item is watched once.
		if (item != null && item != Model) item.PropertyChanged += (_, _) => CommandManager.InvalidateRequerySuggested();
		Model = item;
		CommandManager.InvalidateRequerySuggested();
	}
}
