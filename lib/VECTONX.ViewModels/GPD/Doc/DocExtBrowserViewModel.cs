/*
 * Builds a document filter from start parameters, loads the dials the view displays, and searches
 * on demand or at start. SearchCommand passes DocExtFilter and the object type IDs to
 * DocExtDataCollection.GetAsync, then swaps in the result with a change notification. The command
 * is enabled only while the filter is valid, and every filter change asks for a requery.
 */
using AvalancheX;
using AvalancheX.Client;
using AvalancheX.Client.Components;
using AvalancheX.Tools;
using VECTONX.Library;
using VECTONX.Library.Doc;
using VECTONX.Library.Sale;

namespace VECTONX.ViewModels.GPD.Doc;

/// <summary>Browses the documents of some object types by a filter of text, states and dates.</summary>
public class DocExtBrowserViewModel : ViewModelBase
{
	/// <summary>
	/// Starts as DocExtDataCollection.Empty(), so before the first search the view sees an empty
	/// collection, not null.
	/// </summary>
	private DocExtDataCollection _docExtDataCollection = DocExtDataCollection.Empty();
	private int[] _idObjectTypeList = Array.Empty<int>();

	public DocExtBrowserViewModel()
	{
		SearchCommand = CreateCommand("Search", async _ => DocExtDataCollection = await DocExtDataCollection.GetAsync(DocExtFilter, _idObjectTypeList), _ => DocExtFilter?.IsValid == true);
	}

	public DocExtFilter DocExtFilter { get; private set; }
	public DocExtDataCollection DocExtDataCollection { get => _docExtDataCollection; private set => SetProperty(ref _docExtDataCollection, value); }
	public Dial StateDial { get; private set; } = new(Array.Empty<DialEntry>());
	public Dial<WebShopEntry> ContactWebShopSettingDial { get; private set; } = new(Array.Empty<WebShopEntry>());
	public Dial OrderOutWorkFlagFullDial { get; private set; } = new(Array.Empty<DialEntry>());

	public AsyncCommand SearchCommand { get; }

	/// <summary>Takes the object types, the states (-1 deleted, 0 open, 1 closed) and the date range to start with; searches
	/// at once when SearchOnStartUp.</summary>
	public override async Task InitializeAsync(ParameterMap parameters)
	{
		StateDial = new Dial(await CodeTable.GetAsync<DialEntry>("StateX"));
		ContactWebShopSettingDial = new(await CodeTable.GetAsync<WebShopEntry>("ContactWebShopSettingX"));
		OrderOutWorkFlagFullDial = new Dial(await CodeTable.GetAsync<DialEntry>("OrderOutWorkFlagX"));
		_idObjectTypeList = parameters.Get("IDDocObjectTypeTable", new List<int>()).ToArray();
		var states = parameters.Get("IDStateTable", new List<int>());
		// The state codes become three flags: for example, IDStateTable [0, 1] turns on open and
		// closed but not deleted. A date that is not given stays DateTime.MinValue.
		DocExtFilter = new DocExtFilter
		{
			StateDeleted = states.Contains(-1), StateOpened = states.Contains(0), StateClosed = states.Contains(1),
			DocDateFrom = parameters.Get("DocDateFrom", DateTime.MinValue), DocDateTo = parameters.Get("DocDateTo", DateTime.MinValue),
		};
		DocExtFilter.PropertyChanged += (_, _) => CommandManager.InvalidateRequerySuggested();
		// DocExtFilter's private setter raises no notification, so the new filter is announced by
		// hand for views that bound to it earlier.
		OnPropertyChanged(nameof(DocExtFilter));
		if (parameters.Get<bool>("SearchOnStartUp")) await SearchCommand.ExecuteAsync();
	}
}
