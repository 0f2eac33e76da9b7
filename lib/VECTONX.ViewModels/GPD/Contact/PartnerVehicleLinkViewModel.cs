using AvalancheX;
using AvalancheX.Client;
using AvalancheX.Client.Components;
using VECTONX.Library;
using VECTONX.Library.Contact;
using VECTONX.Library.Core;
using VECTONX.Library.GPD.Contact;

namespace VECTONX.ViewModels.GPD.Contact;

/// <summary>The owner and driver of a vehicle; the owner is chosen from partners offered as the name is typed.</summary>
public class PartnerVehicleLinkViewModel : ViewModelBase<PartnerVehicleLink>
{
	private List<CountryDialEntry> _countryDial = new();
	private PartnerHintCollection _partnerHintCollection = PartnerHintCollection.Empty();

	public PartnerVehicleLinkViewModel()
	{
		SetOwnerCommand = CreateCommand("Set owner", p =>
		{
			var hint = (PartnerHint)p;
			Model.IDContactOwner = hint.IDContact;
			Model.IDContactTypeOwner = hint.IDObjectType;
			Model.OwnerName = hint.ContactName;
			return Task.CompletedTask;
		}, p => p is PartnerHint && Model?.CanWriteProperty(nameof(PartnerVehicleLink.IDContactOwner)) == true);
	}

	/// <summary>Partners whose name contains the typed owner name.</summary>
	public PartnerHintCollection PartnerHintCollection { get => _partnerHintCollection; private set => SetProperty(ref _partnerHintCollection, value); }

	/// <summary>Makes the given partner hint the owner.</summary>
	public AsyncCommand SetOwnerCommand { get; }

	public override async Task InitializeAsync(ParameterMap parameters) => _countryDial = await CodeTable.GetAsync<CountryDialEntry>("CountryX");

	public string GetCountryPhonePrefix(int idCountry) => _countryDial.FirstOrDefault(c => c.ID == idCountry)?.PhonePrefix ?? string.Empty;

	public async Task LoadPartnerHintCollectionAsync() =>
		PartnerHintCollection = string.IsNullOrWhiteSpace(Model.OwnerName) ? PartnerHintCollection.Empty() : await PartnerHintCollection.GetAsync(Model.OwnerName, null, null, 20);
}
