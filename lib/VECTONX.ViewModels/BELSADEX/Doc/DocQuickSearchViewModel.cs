/*
 * Searches documents by text within the object type, state and work plan limits given at start,
 * then either reports the single hit or lists several hits for choosing. A single or chosen hit is
 * copied into the model, ResultFound is raised and, unless switched off, the order page is opened.
 * Several hits are first stored in DocIDs and announced through ResultsFound. Filtering mode or
 * ShouldOpenView false keeps the selector closed.
 */
using AvalancheX;
using AvalancheX.Business;
using AvalancheX.Client;
using AvalancheX.Client.Components;
using AvalancheX.Client.Interfaces;
using AvalancheX.Threading;
using Microsoft.AspNetCore.Components;
using VECTONX.Library.BELSADEX.Doc;

namespace VECTONX.ViewModels.BELSADEX.Doc;

/// <summary>Finds documents by a text: one hit (opened when asked), or several (offered in the document selector when
/// asked).</summary>
public class DocQuickSearchViewModel : ViewModelBase<DocQuickSearchViewModel.QuickSearchModel>
{
	private readonly IViewService _viewService;
	private readonly NavigationManager _navigation;
	private int[] _idObjectTypeList = Array.Empty<int>(), _idStateList = Array.Empty<int>();
	private bool _hasWorkPlan, _isInFilteringMode, _shouldOpenView;

	/// <summary>The searched text and the document found.</summary>
	public class QuickSearchModel : BusinessBase
	{
		public string SearchedText { get => GetProperty(string.Empty); set => SetProperty(value); }
		public int IDDoc { get; internal set; } = int.MinValue;
		public int IDDocType { get; internal set; } = int.MinValue;
		public DateTime WorkPlanDate { get; internal set; }
	}

	public DocQuickSearchViewModel(IViewService viewService, NavigationManager navigation)
	{
		(_viewService, _navigation) = (viewService, navigation);
		SearchCommand = CreateCommand("Search", _ => SearchAsync(), _ => !string.IsNullOrWhiteSpace(Model?.SearchedText));
	}

	public event AsyncEventHandler ResultFound;
	public event AsyncEventHandler ResultsFound;

	/// <summary>The documents of the last search with several hits, as &lt;Docs&gt;&lt;Doc IDDoc="n" /&gt;&lt;/Docs&gt;.</summary>
	public string DocIDs { get; private set; } = string.Empty;

	public AsyncCommand SearchCommand { get; }

	/// <summary>Takes the limits of the search; a searched text given here is searched at once.</summary>
	public override async Task InitializeAsync(ParameterMap parameters)
	{
		_hasWorkPlan = parameters.Get<bool>("HasWorkPlan");
		_idObjectTypeList = parameters.Get("IDObjectTypeList", Array.Empty<int>());
		_idStateList = parameters.Get("IDStateList", Array.Empty<int>());
		_isInFilteringMode = parameters.Get<bool>("IsInFilteringMode");
		// Opening views is on by default; the selector opened by a search is itself given false.
		_shouldOpenView = parameters.Get("ShouldOpenView", true);
		Model = new QuickSearchModel { SearchedText = parameters.Get("SearchedText", string.Empty) };
		// Each change of the searched text re-evaluates SearchCommand, so the search is enabled as
		// soon as the text is not blank.
		Model.PropertyChanged += (_, _) => CommandManager.InvalidateRequerySuggested();
		if (SearchCommand.CanExecute()) await SearchCommand.ExecuteAsync();
	}

	private async Task SearchAsync()
	{
		var hits = await DocInfoCollection.SearchAsync(Model.SearchedText, _idObjectTypeList, _idStateList, _hasWorkPlan);
		// No hit changes nothing: the model and DocIDs keep the last result.
		if (hits.Count == 1)
		{
			await FoundAsync(hits[0]);
		}
		else if (hits.Count > 1)
		{
			DocIDs = hits.ToXml();
			await ResultsFound.InvokeAsync(this, EventArgs.Empty);
			// The selector gets the same limits and text; only a DocInfo returned from it counts
			// as a choice.
			if (_shouldOpenView && !_isInFilteringMode && await _viewService.ShowView(new ViewCriteria("DocInfo", new ParameterMap
			{
				{ "DocIDs", DocIDs }, { "HasWorkPlan", _hasWorkPlan }, { "IDObjectTypeList", _idObjectTypeList }, { "IDStateList", _idStateList },
				{ "SearchedText", Model.SearchedText }, { "ShouldOpenView", false },
			})) is DocInfo chosen)
			{
				await FoundAsync(chosen);
			}
		}
	}

	private async Task FoundAsync(DocInfo doc)
	{
		Model.IDDoc = doc.IDDoc;
		Model.IDDocType = doc.IDObjectType;
		Model.WorkPlanDate = doc.WorkPlanDate;
		// The model is filled before ResultFound so handlers read the new document, and navigation
		// comes last; the order page is opened by IDDoc whatever the document's type.
		await ResultFound.InvokeAsync(this, EventArgs.Empty);
		if (_shouldOpenView) _navigation.NavigateTo($"sale/orderout/{doc.IDDoc}");
	}
}
