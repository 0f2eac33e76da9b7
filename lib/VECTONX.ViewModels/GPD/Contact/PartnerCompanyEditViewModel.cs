using AvalancheX;
using AvalancheX.Client;
using AvalancheX.Client.Components;
using VECTONX.Library.Core;
using VECTONX.Library.Sale;

namespace VECTONX.ViewModels.GPD.Contact;

/// <summary>Edits a partner company, or a new customer company that can be taken from a partner with the same
/// company number or filled from the company register.</summary>
public class PartnerCompanyEditViewModel : ViewModelBase<ContactCompany>
{
	private const int CzechRepublic = 53;

	public PartnerCompanyEditViewModel()
	{
		SelectOrInitializeCommand = CreateCommand("Find by company ID", async _ =>
		{
			var existing = await ContactCompany.FindByNumIDAsync(Model.NumID);
			if (existing != null) SetModel(existing);
			else await Model.InitializeFromRegisterAsync();
		}, _ => Model?.IsNew == true && !string.IsNullOrWhiteSpace(Model.NumID));
	}

	/// <summary>Picks the partner with the company's number, or fills the new company from the company register.</summary>
	public AsyncCommand SelectOrInitializeCommand { get; }

	/// <summary>The company register can fill a new Czech company.</summary>
	public bool IsInitializeByARESVisible => Model?.IsNew == true && Model.IDCountry == CzechRepublic;

	public override async Task InitializeAsync(ParameterMap parameters)
	{
		int idContact = parameters.Get("IDContact", int.MinValue);
		if (idContact != int.MinValue)
		{
			SetModel((ContactCompany)await Library.Core.Contact.GetPartnerAsync(idContact));
			return;
		}
		var company = new ContactCompany
		{
			// A new customer company is a client unless the caller gives another partner type.
			IDPartnerType = parameters.Get("IDPartnerType", int.MinValue) is var idPartnerType && idPartnerType != int.MinValue ? idPartnerType : (int)ObjectTypeEnum.Client,
			IDRoleList = new[] { (int)ContactRoleEnum.Customer },
			NumID = parameters.Get<string>("NumID"),
		};
		await company.SetRegionAsync(parameters.Get("IDCountry", int.MinValue), null);
		SetModel(company);
	}

	public bool CanSaveModel() => !IsBusy && Model?.IsValid == true && Model.IsDirty;

	public Task SaveModelAsync() => RunBusyAsync(async () => await Model.SaveAsync());

	private void SetModel(ContactCompany company)
	{
		company.PropertyChanged += (_, _) => CommandManager.InvalidateRequerySuggested();
		company.ErrorsChanged += (_, _) => CommandManager.InvalidateRequerySuggested();
		Model = company;
		CommandManager.InvalidateRequerySuggested();
	}
}
