using AvalancheX;
using AvalancheX.Client;
using AvalancheX.Client.Components;
using AvalancheX.Tools;
using VECTONX.Library;
using VECTONX.Library.GPD.Sale;
using VECTONX.Library.Sale;

namespace VECTONX.ViewModels.GPD.Sale;

/// <summary>Browses the service item catalogue level by level (or filtered through all levels below) and collects
/// the amounts of the items to add to an order.</summary>
public class FlowItemServiceInfoViewModel : ViewModelBase<FlowItemServiceInfoCollection>
{
	private FlowItemServiceInfo _parent;
	private string _filterText = string.Empty;
	private List<CurrencyEntry> _currencyDial = new();
	private List<DialEntry> _unitDial = new();

	public FlowItemServiceInfoViewModel()
	{
		MoveToParentLevelCommand = CreateCommand("Up", _ =>
		{
			ParentFlowItemServiceInfo = Model.GetItem(ParentFlowItemServiceInfo.IDParent);
			return Task.CompletedTask;
		}, _ => ParentFlowItemServiceInfo != null);
		MoveToChildLevelCommand = CreateCommand("Open", p =>
		{
			ParentFlowItemServiceInfo = (FlowItemServiceInfo)p;
			return Task.CompletedTask;
		}, p => p is FlowItemServiceInfo { IsGroupItem: true });
	}

	/// <summary>The group whose items are shown; null at the top.</summary>
	public FlowItemServiceInfo ParentFlowItemServiceInfo { get => _parent; private set => SetProperty(ref _parent, value); }

	/// <summary>With a text, the items below the current group whose name or code contains it, from every level.</summary>
	public string FilterText { get => _filterText; set => SetProperty(ref _filterText, value ?? string.Empty); }

	public AsyncCommand MoveToParentLevelCommand { get; }
	public AsyncCommand MoveToChildLevelCommand { get; }

	public IEnumerable<FlowItemServiceInfo> LevelFlowItemServiceInfoCollection => string.IsNullOrWhiteSpace(FilterText)
		? Model.Where(i => i.IDParent == (ParentFlowItemServiceInfo?.ID ?? int.MinValue))
		: Model.Where(i => !i.IsGroupItem && IsBelow(i, ParentFlowItemServiceInfo)
			&& ((i.ItemName ?? string.Empty).Contains(FilterText, StringComparison.CurrentCultureIgnoreCase) || (i.ItemCode ?? string.Empty).Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)));

	/// <summary>The shown items come from more than one group, so their groups are shown as headers.</summary>
	public bool HasDifferentLevelParents => LevelFlowItemServiceInfoCollection.Select(i => i.IDParent).Distinct().Count() > 1;

	/// <summary>The items with an amount to add.</summary>
	public FlowItemServiceInfo[] SelectedFlowItemServiceInfoList => Model?.Where(i => !i.IsGroupItem && i.Amount > 0).ToArray() ?? Array.Empty<FlowItemServiceInfo>();

	public override async Task InitializeAsync(ParameterMap parameters)
	{
		_currencyDial = await CodeTable.GetAsync<CurrencyEntry>("CurrencyX");
		_unitDial = await CodeTable.GetAsync<DialEntry>("UnitX");
		Model = await FlowItemServiceInfoCollection.GetAsync(parameters.Get("IDCurrency", 1));
		foreach (var item in Model) item.PropertyChanged += (_, _) => CommandManager.InvalidateRequerySuggested();
		ParentFlowItemServiceInfo = null;
		CommandManager.InvalidateRequerySuggested();
	}

	public string GetCurrencySymbol(int idCurrency) => _currencyDial.FirstOrDefault(c => c.ID == idCurrency)?.SG;
	public string GetUnitName(int idUnit) => _unitDial.FirstOrDefault(u => u.ID == idUnit)?.Name;

	private bool IsBelow(FlowItemServiceInfo item, FlowItemServiceInfo group)
	{
		if (group == null) return true;
		for (var parent = Model.GetItem(item.IDParent); parent != null; parent = Model.GetItem(parent.IDParent))
			if (parent.ID == group.ID) return true;
		return false;
	}
}
