using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using VECTONX.ViewModels.GPD.Contact;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Pages
{
	/// <summary>
	/// Edit dialog for a partner company; parameters left unset stay at int.MinValue or an empty
	/// string.
	/// </summary>
	public class PartnerCompanyEditBase : AvalancheX.WasmClient.Components.FormBase<PartnerCompanyEditViewModel>
    {
        // Parameters
        [Microsoft.AspNetCore.Components.Parameter]
        public int IDContact { get; set; } = int.MinValue;
        [Microsoft.AspNetCore.Components.Parameter]
        public int IDCountry { get; set; } = int.MinValue;
        [Microsoft.AspNetCore.Components.Parameter]
        public int IDPartnerType { get; set; } = int.MinValue;
        [Microsoft.AspNetCore.Components.Parameter]
        public string? NumID { get; set; } = string.Empty;

		protected async override System.Threading.Tasks.Task OnParametersSetAsync()
		{
            // The keys are the parameter names, so renaming a property changes the key the view
            // model receives.
            var criteriaValues = new AvalancheX.ParameterMap(4);
            criteriaValues.Add(nameof(IDContact), IDContact);
            criteriaValues.Add(nameof(IDCountry), IDCountry);
            criteriaValues.Add(nameof(IDPartnerType), IDPartnerType);
            criteriaValues.Add(nameof(NumID), NumID);

			// Accept stays disabled until the first requery after loading.
			IsAcceptButtonEnabled = false;
			await ViewModel.InitializeAsync(criteriaValues);
			await base.OnParametersSetAsync();
			// The handler is taken off before it is attached, so a repeated parameter set keeps one.
			ViewModel.CommandManager.RequerySuggested -= CommandManager_RequerySuggested;
			ViewModel.CommandManager.RequerySuggested += CommandManager_RequerySuggested;
		}

		public async override System.Threading.Tasks.Task<bool> OnAcceptButtonClickAsync()
		{
			// Saves only when saving is allowed; a failed or skipped save leaves the model dirty,
			// so the check below rejects it.
			if (ViewModel.CanSaveModel()) await ViewModel.SaveModelAsync();
			// A result is accepted only when it is saved and is a customer.
			if (ViewModel.Model.IsDirty || !ViewModel.Model.IsCustomer) return false;
			Result = this.ViewModel.Model;
			return true;
		}

		/// <summary>
		/// Accept is enabled when the model can be saved or has no unsaved changes.
		/// </summary>
		private void CommandManager_RequerySuggested(object sender, System.EventArgs e) => IsAcceptButtonEnabled = ViewModel.CanSaveModel() || !ViewModel.Model.IsDirty;
    }

    /// <summary>
    /// Implementation of the <see cref="PartnerCompanyEdit"/> page.
    /// </summary>
    /// <note>
    /// If you create multiple pages for the same <see cref="Model"/> type, please create a <em>&lt;ModelName&gt;Editor.razor.cs</em> class manually and move the code that is not page-specific into it.
    /// </note>
    [Authorize]
	[Route("/contact/partnercompanyedit/{IDContact:int}")]
	public partial class PartnerCompanyEdit : PartnerCompanyEditBase
	{
		
	}
}
