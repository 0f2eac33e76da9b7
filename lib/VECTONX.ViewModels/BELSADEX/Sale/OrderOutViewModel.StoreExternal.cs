/*
 * Handles the customer's tyres and wheels that the order puts in store.
 * InitializeStoreExternalAsync loads the code lists and the dimension selector, and the commands
 * and lookups rely on them. CreateStoreExternalCommands builds the add, discard and restore
 * commands, each gated by the model's write right on the collection. Adding opens the edit view
 * with this view model; its dimension setters write into the current row, and the view returns a
 * piece count. Discard and restore move rows between the collection and its Discarded list.
 * EnsureContactLocationStoreAmountCollection fills the other orders' counts that
 * GetContactLocationCodeAndAmount adds to this order's rows.
 */
using AvalancheX;
using AvalancheX.Client.Components;
using AvalancheX.Client.Interfaces;
using AvalancheX.Tools;
using VECTONX.Library;
using VECTONX.Library.BELSADEX.Item;
using VECTONX.Library.BELSADEX.Sale;
using VECTONX.Library.Core;
using VECTONX.Library.Sale;

namespace VECTONX.ViewModels.BELSADEX.Sale;

/// <summary>The customer's tyres and wheels the order puts in store: their code lists, the dimension chooser and the
/// commands that add, discard and restore them.</summary>
public partial class OrderOutViewModel
{
	private OrderOutFlowStoreExternal _currentOrderOutFlowStoreExternal;
	private List<DialEntry> _storeExternalTypeDial = new();
	/// <summary>
	/// The full index lists; PropItems narrows them to what the chosen dimension allows.
	/// </summary>
	private List<DialEntry> _weightIndexDial = new(), _speedIndexDial = new();
	private List<string> _brandModels = new();
	/// <summary>
	/// Keyed by location ID: the summed AmountFree of the other orders' stored rows. It stays empty
	/// until EnsureContactLocationStoreAmountCollection runs.
	/// </summary>
	private Dictionary<int, decimal> _locationAmounts = new();
	/// <summary>
	/// The three parts are kept apart so ComposePneuDimension can rebuild the row's text whenever
	/// any one of them changes.
	/// </summary>
	private string _pneuDimension, _weightIndex, _speedIndex;

	/// <summary>A load or speed index: its code and its text.</summary>
	public class ItemPneuPropItem
	{
		public string Name { get; init; }
		public string Value { get; init; }
	}

	/// <summary>The row chosen in the stored tyres, or the one the edit form edits.</summary>
	public OrderOutFlowStoreExternal CurrentOrderOutFlowStoreExternal
	{
		get => _currentOrderOutFlowStoreExternal;
		// The discard command for the chosen row depends on this value, so the commands are
		// queried again only when it really changes.
		set { if (SetProperty(ref _currentOrderOutFlowStoreExternal, value)) CommandManager.InvalidateRequerySuggested(); }
	}

	/// <summary>How many pieces like the edited one are added, 1 to 20.</summary>
	public int OrderOutFlowStoreExternalCount { get; set; } = 1;

	public AsyncCommand AddOrderOutFlowStoreExternalCommand { get; private set; }
	public AsyncCommand DiscardOrderOutFlowStoreExternalCommand { get; private set; }
	public AsyncCommand RestoreOrderOutFlowStoreExternalCommand { get; private set; }

	public IEnumerable<DialEntry> StoreExternalTypeDial => _storeExternalTypeDial;
	public IEnumerable<DialEntry> ItemSeasonDial { get; private set; } = Array.Empty<DialEntry>();
	public IEnumerable<DialEntry> ItemDiscTypeDial { get; private set; } = Array.Empty<DialEntry>();
	/// <summary>The storage locations, with an empty one first.</summary>
	public IEnumerable<ContactLocationEntry> ContactLocationDial { get; private set; } = Array.Empty<ContactLocationEntry>();
	/// <summary>
	/// Range(2, 8) yields 2 through 9, so the list offers depths from 2.0 mm to 9.0 mm.
	/// </summary>
	public IEnumerable<DecimalItem> TreadDepthList { get; } = Enumerable.Range(2, 8).Select(d => new DecimalItem(d, $"{d:N1} mm")).ToList();
	public IEnumerable<string> ItemBrandModelList { get; private set; } = Array.Empty<string>();
	public IEnumerable<ItemPneuPropItem> ItemPneuWeightIndexList { get; private set; } = Array.Empty<ItemPneuPropItem>();
	public IEnumerable<ItemPneuPropItem> ItemPneuSpeedIndexList { get; private set; } = Array.Empty<ItemPneuPropItem>();
	public ItemPneuDimensionSelector ItemPneuDimensionSelector { get; private set; }

	/// <summary>The dimension, load index and speed index make the edited row's dimension text, e.g. "205/55 R16 91H".</summary>
	public string OrderOutFlowStoreExternalPneuDimension { get => _pneuDimension; set { _pneuDimension = value; ComposePneuDimension(); } }
	public string OrderOutFlowStoreExternalWeightIndex { get => _weightIndex; set { _weightIndex = value; ComposePneuDimension(); } }
	public string OrderOutFlowStoreExternalSpeedIndex { get => _speedIndex; set { _speedIndex = value; ComposePneuDimension(); } }

	/// <summary>
	/// This is false when there is no model.
	/// </summary>
	private bool CanChangeStoreExternal => Model?.CanWriteProperty(nameof(OrderOut.OrderOutFlowStoreExternalCollection)) == true;

	private void CreateStoreExternalCommands()
	{
		AddOrderOutFlowStoreExternalCommand = CreateCommand("Add", async p =>
		{
			// The command parameter is the store external type ID; canExecute accepts only an int.
			var item = new OrderOutFlowStoreExternal { IDStoreExternalType = (int)p };
			(_pneuDimension, _weightIndex, _speedIndex, OrderOutFlowStoreExternalCount) = (null, null, null, 1);
			// With null parts the lookup key is "/ ", so unless a row has that dimension, every
			// load and speed index is offered.
			await UpdateItemPneuPropValueCollectionsAsync(null, null, null);
			// The row becomes current before the view opens, because the edit form and
			// ComposePneuDimension work on the current row.
			CurrentOrderOutFlowStoreExternal = item;
			// A confirmed view returns the count as an int. Any other result drops the new row,
			// which was never added.
			if (await _viewService.ShowView(new ViewCriteria("OrderOutFlowStoreExternalEdit", new ParameterMap { { "ViewModel", this } })) is not int count)
			{
				CurrentOrderOutFlowStoreExternal = null;
				return;
			}
			Model.AddStoreExternal(item);
			// For example, a count of 3 adds the row and 2 clones, while a count of 1 adds only
			// the row.
			for (int i = 1; i < count; i++) Model.AddStoreExternal(item.Clone());
		}, p => p is int && CanChangeStoreExternal);
		// "" discards the chosen row; a type's code discards all rows of that type.
		DiscardOrderOutFlowStoreExternalCommand = CreateCommand("Discard", p =>
		{
			// ToList fixes the list of matches first, because Discard changes the collection the
			// query reads.
			foreach (var item in StoreExternalToDiscard((string)p).ToList()) Model.OrderOutFlowStoreExternalCollection.Discard(item);
			// The chosen row may just have been discarded.
			CurrentOrderOutFlowStoreExternal = null;
			return Task.CompletedTask;
		}, p => p is string code && CanChangeStoreExternal && StoreExternalToDiscard(code).Any());
		// int.MinValue restores the only discarded row; else the index of the discarded row.
		RestoreOrderOutFlowStoreExternalCommand = CreateCommand("Restore", p =>
		{
			var discarded = Model.OrderOutFlowStoreExternalCollection.Discarded;
			// int.MinValue maps to index 0; canExecute allows it only when exactly one row is
			// discarded.
			var item = discarded[(int)p == int.MinValue ? 0 : (int)p];
			Model.OrderOutFlowStoreExternalCollection.Restore(item);
			CurrentOrderOutFlowStoreExternal = item;
			return Task.CompletedTask;
		}, p => p is int index && CanChangeStoreExternal
			&& (index == int.MinValue ? Model.OrderOutFlowStoreExternalCollection.Discarded.Count == 1 : index >= 0 && index < Model.OrderOutFlowStoreExternalCollection.Discarded.Count));
	}

	/// <summary>
	/// "" matches the current row by reference, so at most one row. A type missing from the dial
	/// has a null code and never matches.
	/// </summary>
	private IEnumerable<OrderOutFlowStoreExternal> StoreExternalToDiscard(string code) => code == string.Empty
		? Model.OrderOutFlowStoreExternalCollection.Where(i => i == CurrentOrderOutFlowStoreExternal)
		: Model.OrderOutFlowStoreExternalCollection.Where(i => _storeExternalTypeDial.FirstOrDefault(t => t.ID == i.IDStoreExternalType)?.Code == code);

	private async Task InitializeStoreExternalAsync()
	{
		_storeExternalTypeDial = await CodeTable.GetAsync<DialEntry>("StoreExternalTypeX");
		_weightIndexDial = await CodeTable.GetAsync<DialEntry>("ItemPneuWeightIndexX");
		_speedIndexDial = await CodeTable.GetAsync<DialEntry>("ItemPneuSpeedIndexX");
		_brandModels = (await CodeTable.GetAsync<DialEntry>("ItemPneuBrandModelX")).Select(b => b.Name).ToList();
		ItemSeasonDial = await CodeTable.GetAsync<DialEntry>("SeasonX");
		ItemDiscTypeDial = await CodeTable.GetAsync<DialEntry>("DiscTypeX");
		// The empty entry has ID int.MinValue, for which GetContactLocationCodeAndAmount returns
		// "".
		ContactLocationDial = new[] { new ContactLocationEntry { ID = int.MinValue, Code = string.Empty } }.Concat(await CodeTable.GetAsync<ContactLocationEntry>("ContactLocationX")).ToList();
		ItemPneuDimensionSelector = await ItemPneuDimensionSelector.GetAsync();
	}

	/// <summary>Counts the pieces the other orders keep at each location.</summary>
	public Task EnsureContactLocationStoreAmountCollection()
	{
		// This order's rows are left out because its pieces are counted from its current
		// collection instead.
		_locationAmounts = Server.Database.Current["VehicleWheelStore"].Rows.Where(r => r.GetInt("IDDoc") != Model.IDDoc)
			.GroupBy(r => r.GetInt("IDContactLocation")).ToDictionary(g => g.Key, g => g.Sum(r => r.GetDecimal("AmountFree")));
		return Task.CompletedTask;
	}

	/// <summary>The location's code with the pieces kept there, this order's included, e.g. "A01 (8)".</summary>
	public string GetContactLocationCodeAndAmount(int idContactLocation)
	{
		if (idContactLocation == int.MinValue) return string.Empty;
		// Each of this order's rows counts as one piece. With 5 pieces elsewhere at a location and
		// 3 rows here, the text ends in "(8)". An unknown location adds 0.
		var amount = _locationAmounts.GetValueOrDefault(idContactLocation) + (Model?.OrderOutFlowStoreExternalCollection.Count(i => i.IDContactLocation == idContactLocation) ?? 0);
		return $"{ContactLocationDial.FirstOrDefault(l => l.ID == idContactLocation)?.Code} ({amount:N0})";
	}

	public string GetStoreExternalTypeName(int idStoreExternalType) => _storeExternalTypeDial.FirstOrDefault(t => t.ID == idStoreExternalType)?.Name;

	/// <summary>The brands and models that contain the typed text.</summary>
	public Task UpdateItemBrandModelListAsync(string text)
	{
		// A null text matches every entry; at most the first 10 matches are kept, in list order.
		ItemBrandModelList = _brandModels.Where(b => b.Contains(text ?? string.Empty, StringComparison.CurrentCultureIgnoreCase)).Take(10).ToList();
		return Task.CompletedTask;
	}

	/// <summary>The load and speed indexes made in the dimension (all of them for a dimension not listed).</summary>
	public Task UpdateItemPneuPropValueCollectionsAsync(string width, string profile, string rim)
	{
		// Width "205", profile "55" and rim "R16" give the key "205/55 R16". With no matching row,
		// both lists get every index.
		var row = Server.Database.Current["ItemPneuPropValueX"].Rows.FirstOrDefault(r => r.GetString("Dimension") == $"{width}/{profile} {rim}");
		ItemPneuWeightIndexList = PropItems(_weightIndexDial, row?["WeightIndexList"]);
		ItemPneuSpeedIndexList = PropItems(_speedIndexDial, row?["SpeedIndexList"]);
		return Task.CompletedTask;
	}

	private static List<ItemPneuPropItem> PropItems(List<DialEntry> dial, object codes)
	{
		var listed = AvalancheX.Business.ValueConverter.To<string[]>(codes);
		// When no codes are listed, every dial entry is kept. Name carries the code and Value
		// carries the text.
		return dial.Where(e => listed == null || listed.Contains(e.Code)).Select(e => new ItemPneuPropItem { Name = e.Code, Value = e.Name }).ToList();
	}

	private void ComposePneuDimension()
	{
		// Without a row the parts are only kept, and they are composed on the next change.
		if (CurrentOrderOutFlowStoreExternal == null) return;
		// Trim drops the space when there are no indexes, so "205/55 R16" stays as it is, and
		// all-null parts give "".
		CurrentOrderOutFlowStoreExternal.PneuDimension = $"{_pneuDimension} {_weightIndex}{_speedIndex}".Trim();
	}
}
