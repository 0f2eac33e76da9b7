/*
 * Searches partners for a lookup field and reports the outcome through ResultFound, ResultsFound
 * or ResultNotFound. InitializeAsync stores the search limits and any preset partner, then
 * searches at once if the preset text is not blank. One hit copies the partner into the model.
 * Several hits either go to the parent as IDContactList in filtering mode, or open the PartnerInfo
 * view, whose returned PartnerInfo counts as the hit. No hit clears the partner. Every model
 * change asks for a command requery.
 */
using System.Xml.Linq;
using AvalancheX;
using AvalancheX.Business;
using AvalancheX.Client;
using AvalancheX.Client.Components;
using AvalancheX.Client.Interfaces;
using AvalancheX.Threading;
using VECTONX.Library.Contact;

namespace VECTONX.ViewModels.GPD.Contact;

/// <summary>Finds partners by name or company number: one hit, several hits (or the partner selector's choice) or none.</summary>
public class PartnerQuickSearchViewModel : ViewModelBase<PartnerQuickSearchViewModel.QuickSearchModel>
{
	private readonly IViewService _viewService;
	/// <summary>
	/// These search limits are passed unchanged to PartnerInfoCollection.SearchAsync and to the
	/// selector view. Each defaults to an empty array when its parameter is absent.
	/// </summary>
	private int[] _allowedObjectTypes = Array.Empty<int>(), _allowedRoles = Array.Empty<int>();
	private string[] _numIDExcludedList = Array.Empty<string>();
	private bool _allowRemoveContact, _isInFilteringMode;

	/// <summary>The searched text and the partner found.</summary>
	public class QuickSearchModel : BusinessBase
	{
		public string SearchedText { get => GetProperty(string.Empty); set => SetProperty(value); }
		/// <summary>
		/// int.MinValue means no partner is held. Clear writes it back, and RemoveContactCommand
		/// stays disabled while it is set.
		/// </summary>
		public int IDContact { get; internal set; } = int.MinValue;
		public int IDContactType { get; internal set; } = int.MinValue;
		public string ContactName { get; internal set; } = string.Empty;
	}

	public PartnerQuickSearchViewModel(IViewService viewService)
	{
		_viewService = viewService;
		SearchCommand = CreateCommand("Search", _ => SearchAsync(), _ => !string.IsNullOrWhiteSpace(Model?.SearchedText));
		RemoveContactCommand = CreateCommand("Remove", _ => RemoveContactAsync(), _ => _allowRemoveContact && Model?.IDContact != int.MinValue);
	}

	public event AsyncEventHandler ResultFound;
	public event AsyncEventHandler ResultsFound;
	public event AsyncEventHandler ResultNotFound;

	/// <summary>The partners of the last search with several hits.</summary>
	public int[] IDContactList { get; private set; } = Array.Empty<int>();

	public AsyncCommand SearchCommand { get; }
	public AsyncCommand RemoveContactCommand { get; }

	/// <summary>Takes the limits of the search; a searched text given here is searched at once.</summary>
	public override async Task InitializeAsync(ParameterMap parameters)
	{
		_allowedObjectTypes = parameters.Get("AllowedObjectTypes", Array.Empty<int>());
		_allowedRoles = parameters.Get("AllowedRoles", Array.Empty<int>());
		_numIDExcludedList = parameters.Get("NumIDExcludedList", Array.Empty<string>());
		_allowRemoveContact = parameters.Get<bool>("AllowRemoveContact");
		_isInFilteringMode = parameters.Get<bool>("IsInFilteringMode");
		Model = new QuickSearchModel
		{
			SearchedText = parameters.Get("SearchedText", string.Empty),
			IDContact = parameters.Get("IDContact", int.MinValue),
			IDContactType = parameters.Get("IDContactType", int.MinValue),
			ContactName = parameters.Get("ContactName", string.Empty),
		};
		// The result properties are plain auto-properties, so only changes made through
		// SetProperty, such as to SearchedText, reach this handler.
		Model.PropertyChanged += (_, _) => CommandManager.InvalidateRequerySuggested();
		// With blank preset text no search runs, and the preset IDContact, IDContactType and
		// ContactName are kept as given.
		if (SearchCommand.CanExecute()) await SearchCommand.ExecuteAsync();
	}

	private async Task SearchAsync()
	{
		var hits = await PartnerInfoCollection.SearchAsync(Model.SearchedText, _allowedObjectTypes, _allowedRoles, _numIDExcludedList);
		if (hits.Count == 1)
		{
			await FoundAsync(hits[0]);
		}
		else if (hits.Count > 1)
		{
			// Stored before the branch, so the ResultsFound handler and the selector view's
			// parameters both use the same IDs. In filtering mode the held partner is left
			// untouched.
			IDContactList = hits.Select(h => h.IDContact).ToArray();
			if (_isInFilteringMode)
			{
				await ResultsFound.InvokeAsync(this, EventArgs.Empty);
			}
			else if (await _viewService.ShowView(new ViewCriteria("PartnerInfo", new ParameterMap
			{
				{ "ContactIDs", new XElement("Contacts", IDContactList.Select(i => new XElement("Contact", new XAttribute("IDContact", i)))).ToString() },
				{ "AllowedObjectTypes", _allowedObjectTypes },
				{ "AllowedRoles", _allowedRoles },
				{ "NumIDExcludedList", _numIDExcludedList },
				{ "SearchedText", Model.SearchedText },
			})) is PartnerInfo chosen)
			{
				// Reached only when the PartnerInfo view returns a PartnerInfo; any other result
				// leaves the model as it was and raises no event. The view received the IDs as
				// XML: for example, 5 and 9 become Contact elements with IDContact="5" and
				// IDContact="9".
				await FoundAsync(chosen);
			}
		}
		else
		{
			// Clear runs before the event, so handlers see no partner. Unlike RemoveContactAsync,
			// the searched text is kept.
			Clear();
			await ResultNotFound.InvokeAsync(this, EventArgs.Empty);
		}
	}

	private async Task FoundAsync(PartnerInfo partner)
	{
		Model.IDContact = partner.IDContact;
		Model.IDContactType = partner.IDObjectType;
		Model.ContactName = partner.Name;
		await ResultFound.InvokeAsync(this, EventArgs.Empty);
	}

	/// <summary>Forgets the chosen partner and tells the parent there is none.</summary>
	private async Task RemoveContactAsync()
	{
		Clear();
		// With the text cleared, SearchCommand stays disabled until new text is entered.
		Model.SearchedText = string.Empty;
		await ResultNotFound.InvokeAsync(this, EventArgs.Empty);
	}

	private void Clear()
	{
		Model.IDContact = int.MinValue;
		Model.IDContactType = int.MinValue;
		Model.ContactName = string.Empty;
	}
}
