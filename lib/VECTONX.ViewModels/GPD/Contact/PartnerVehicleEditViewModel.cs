/*
 * Loads the vehicle named by IDContact or, when that parameter is absent (int.MinValue), creates
 * one from SPZ and the owner parameters. Property and error changes both trigger a command
 * requery, so CanSaveModel is read again whenever validity changes. Saving runs as busy and
 * replaces Model with the result of SaveAsync.
 */
using AvalancheX;
using AvalancheX.Client;
using VECTONX.Library.GPD.Contact;

namespace VECTONX.ViewModels.GPD.Contact;

/// <summary>Edits a vehicle, or a new one for a plate and owner.</summary>
public class PartnerVehicleEditViewModel : ViewModelBase<PartnerVehicleEdit>
{
	public override async Task InitializeAsync(ParameterMap parameters)
	{
		int idContact = parameters.Get("IDContact", int.MinValue);
		Model = idContact == int.MinValue
			? PartnerVehicleEdit.New(parameters.Get<string>("SPZ"), parameters.Get("IDContactOwner", int.MinValue), parameters.Get("IDContactTypeOwner", int.MinValue), parameters.Get<string>("OwnerName"))
			: await PartnerVehicleEdit.GetAsync(idContact);
		Model.PropertyChanged += (_, _) => CommandManager.InvalidateRequerySuggested();
		Model.ErrorsChanged += (_, _) => CommandManager.InvalidateRequerySuggested();
	}

	public bool CanSaveModel() => !IsBusy && Model?.IsValid == true;

	public Task SaveModelAsync() => RunBusyAsync(async () => Model = await Model.SaveAsync());
}
