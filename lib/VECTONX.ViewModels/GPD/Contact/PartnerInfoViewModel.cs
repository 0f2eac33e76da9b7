/*
 * Holds the partners listed in an XML set of contact IDs, loaded by
 * PartnerInfoCollection.GetAsync, together with the object type dial and the partner the view
 * currently points at, whose changes are announced through SetProperty.
 */
using AvalancheX;
using AvalancheX.Client;
using AvalancheX.Components;
using AvalancheX.Tools;
using VECTONX.Library.Contact;

namespace VECTONX.ViewModels.GPD.Contact;

/// <summary>A list of partners with the current one.</summary>
public class PartnerInfoViewModel : ViewModelBase<PartnerInfoCollection>
{
	private PartnerInfo _currentPartnerInfo;

	public PartnerInfo CurrentPartnerInfo { get => _currentPartnerInfo; set => SetProperty(ref _currentPartnerInfo, value); }

	/// <summary>The names of the object types (company, person).</summary>
	public Dial ObjectTypeDial { get; private set; } = new(Array.Empty<DialEntry>());

	public override async Task InitializeAsync(ParameterMap parameters)
	{
		ObjectTypeDial = (Dial)await ToolSupport.GetDialAsync("ObjectTypeX");
		// ContactIDs is the XML that PartnerQuickSearchViewModel builds: a Contacts element with
		// one Contact element per IDContact attribute.
		await LoadModelAsync(parameters.Get<string>("ContactIDs"));
	}

	public async Task LoadModelAsync(string contactIDsXml) => Model = await PartnerInfoCollection.GetAsync(contactIDsXml);
}
