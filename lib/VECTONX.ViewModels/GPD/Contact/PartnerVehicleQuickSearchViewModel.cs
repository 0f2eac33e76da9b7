/*
 * Searches vehicles for a lookup field and reports through ResultFound, ResultsFound or
 * ResultNotFound. InitializeAsync only stores the options and the preset vehicle; no search runs
 * until SearchCommand is executed. Several hits go to the parent as IDContactList when in
 * filtering mode or when SelectorViewCode is empty. Otherwise the named selector view opens, and
 * its returned PartnerVehicleInfo counts as the hit. A hit copies the plate and owner into the
 * model; no hit clears them.
 */
using AvalancheX;
using AvalancheX.Business;
using AvalancheX.Client;
using AvalancheX.Client.Components;
using AvalancheX.Client.Interfaces;
using AvalancheX.Threading;
using VECTONX.Library.GPD.Contact;

namespace VECTONX.ViewModels.GPD.Contact;

/// <summary>Finds vehicles by plate: one hit, several hits (or the selector's choice) or none.</summary>
public class PartnerVehicleQuickSearchViewModel : ViewModelBase<PartnerVehicleQuickSearchViewModel.QuickSearchModel>
{
	private readonly IViewService _viewService;
	/// <summary>
	/// AllowEmptySearchText lets SearchCommand run on blank text, which is then passed unchanged to
	/// PartnerVehicleInfoCollection.SearchAsync.
	/// </summary>
	private bool _allowEmptySearchText, _allowRemoveContact, _isInFilteringMode;
	private string _selectorViewCode;

	/// <summary>The searched text and the vehicle found.</summary>
	public class QuickSearchModel : BusinessBase
	{
		public string SearchedText { get => GetProperty(string.Empty); set => SetProperty(value); }
		public int IDContact { get; internal set; } = int.MinValue;
		public string SPZ { get; internal set; } = string.Empty;
		/// <summary>
		/// The owner fields come only from a search hit. A vehicle preset through the parameters
		/// starts here with int.MinValue and an empty owner name.
		/// </summary>
		public int IDContactOwner { get; internal set; } = int.MinValue;
		public int IDContactTypeOwner { get; internal set; } = int.MinValue;
		public string OwnerName { get; internal set; } = string.Empty;
	}

	public PartnerVehicleQuickSearchViewModel(IViewService viewService)
	{
		_viewService = viewService;
		SearchCommand = CreateCommand("Search", _ => SearchAsync(), _ => _allowEmptySearchText || !string.IsNullOrWhiteSpace(Model?.SearchedText));
		RemoveContactCommand = CreateCommand("Remove", _ => RemoveContactAsync(), _ => _allowRemoveContact && Model?.IDContact != int.MinValue);
	}

	public event AsyncEventHandler ResultFound;
	public event AsyncEventHandler ResultsFound;
	public event AsyncEventHandler ResultNotFound;

	/// <summary>The vehicles of the last search with several hits.</summary>
	public int[] IDContactList { get; private set; } = Array.Empty<int>();

	public AsyncCommand SearchCommand { get; }
	public AsyncCommand RemoveContactCommand { get; }

	public override Task InitializeAsync(ParameterMap parameters)
	{
		_allowEmptySearchText = parameters.Get<bool>("AllowEmptySearchText");
		_allowRemoveContact = parameters.Get<bool>("AllowRemoveContact");
		_isInFilteringMode = parameters.Get<bool>("IsInFilteringMode");
		_selectorViewCode = parameters.Get<string>("SelectorViewCode");
		Model = new QuickSearchModel
		{
			SearchedText = parameters.Get("SearchedText", string.Empty),
			IDContact = parameters.Get("IDContact", int.MinValue),
			SPZ = parameters.Get("SPZ", string.Empty),
		};
		Model.PropertyChanged += (_, _) => CommandManager.InvalidateRequerySuggested();
		return Task.CompletedTask;
	}

	private async Task SearchAsync()
	{
		var hits = await PartnerVehicleInfoCollection.SearchAsync(Model.SearchedText);
		if (hits.Count == 1)
		{
			await FoundAsync(hits[0]);
		}
		else if (hits.Count > 1)
		{
			IDContactList = hits.Select(h => h.IDContact).ToArray();
			// An empty selector code is handled like filtering mode, so in that case several hits
			// always end in ResultsFound.
			if (_isInFilteringMode || string.IsNullOrEmpty(_selectorViewCode))
			{
				await ResultsFound.InvokeAsync(this, EventArgs.Empty);
			}
			else if (await _viewService.ShowView(new ViewCriteria(_selectorViewCode, new ParameterMap { { "IDContactList", IDContactList }, { "SearchedText", Model.SearchedText } })) is PartnerVehicleInfo chosen)
			{
				// The selector received IDContactList as an int array along with the searched
				// text. A result other than a PartnerVehicleInfo leaves the model unchanged and
				// raises no event.
				await FoundAsync(chosen);
			}
		}
		else
		{
			// The searched text stays; only the vehicle and owner fields return to their empty
			// values.
			Clear();
			await ResultNotFound.InvokeAsync(this, EventArgs.Empty);
		}
	}

	private async Task FoundAsync(PartnerVehicleInfo vehicle)
	{
		Model.IDContact = vehicle.IDContact;
		Model.SPZ = vehicle.SPZ;
		Model.IDContactOwner = vehicle.IDContactOwner;
		Model.IDContactTypeOwner = vehicle.IDContactTypeOwner;
		Model.OwnerName = vehicle.OwnerName;
		await ResultFound.InvokeAsync(this, EventArgs.Empty);
	}

	/// <summary>Forgets the chosen vehicle and tells the parent there is none.</summary>
	private async Task RemoveContactAsync()
	{
		Clear();
		// With the text cleared, SearchCommand is disabled afterwards unless AllowEmptySearchText
		// is set.
		Model.SearchedText = string.Empty;
		await ResultNotFound.InvokeAsync(this, EventArgs.Empty);
	}

	private void Clear()
	{
		Model.IDContact = int.MinValue;
		Model.SPZ = string.Empty;
		Model.IDContactOwner = int.MinValue;
		Model.IDContactTypeOwner = int.MinValue;
		Model.OwnerName = string.Empty;
	}
}
