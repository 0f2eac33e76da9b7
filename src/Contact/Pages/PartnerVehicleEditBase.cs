using AvalancheX;
using AvalancheX.Client;
using AvalancheX.WasmClient.Components;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using VECTONX.Library.Contact;
using VECTONX.Library.Core;
using VECTONX.Library.Store;
using VECTONX.ViewModels.GPD.Contact;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Pages
{
    /// <summary>
    /// Base class for the <see cref="PartnerVehicleEdit"/> page.
    /// </summary>
    /// <note>
    /// If you create multiple pages for the same <see cref="Model"/> type, please create a <em>&lt;ModelName&gt;Editor.razor.cs</em> class manually and move the code that is not page-specific into it.
    /// </note>
    public class PartnerVehicleEditBase : FormBase<PartnerVehicleEditViewModel>
	{
		/// <summary>
		/// Gets or sets ID of the Vehicle.
		/// </summary>
		[Parameter]
		public int IDContact {  get; set; } = int.MinValue;
		/// <summary>
		/// Gets or sets ID of the Contact of the Vehicle.
		/// </summary>
		[Parameter]
		public int IDContactOwner {  get; set; } = int.MinValue;
		/// <summary>
		/// Gets or sets ID of the Contact Type of the Vehicle.
		/// </summary>
		[Parameter]
		public int IDContactTypeOwner {  get; set; } = int.MinValue;
		/// <summary>
		/// Gets or sets ID of the Partner.
		/// </summary>
		[Parameter]
		public int IDPartnerOwner {  get; set; } = int.MinValue;
		/// <summary>
		/// Gets or sets ID of the Partner Type.
		/// </summary>
		[Parameter]
		public int IDPartnerType {  get; set; } = int.MinValue;
		/// <summary>
		/// Gets or sets Owner Name of the Vehicle.
		/// </summary>
		[Parameter]
		public string OwnerName {  get; set; } = string.Empty;
		/// <summary>
		/// Gets or sets Registration Plate of the Vehicle.
		/// </summary>
		[Parameter]
		public string SPZ {  get; set; } = string.Empty;

		/// <summary>
		/// Registration country chosen on the form. The edit markup updates it from the vehicle
		/// editor and passes it to the partner link editor, so both stay in step before the model
		/// is saved.
		/// </summary>
		protected int IDRegistrationCountry = int.MinValue;

		protected override async Task OnParametersSetAsync()
		{
			ParameterMap parameterMap = new()
			{
				{ nameof(IDContact), IDContact },
				{ nameof(IDContactOwner), IDContactOwner },
				{ nameof(IDContactTypeOwner), IDContactTypeOwner },
				{ nameof(IDPartnerOwner), IDPartnerOwner },
				{ nameof(IDPartnerType), IDPartnerType },
				{ nameof(OwnerName), OwnerName },
				{ nameof(SPZ), SPZ },
			};

			// Accept stays disabled until the command manager suggests a requery and the view
			// model reports the model can be saved.
			IsAcceptButtonEnabled = false;
			// Initialization must finish before the base call and before the model is read below.
			await ViewModel.InitializeAsync(parameterMap);
			await base.OnParametersSetAsync();
			// Seeds the form-level country from the loaded model; later changes come only from the
			// vehicle editor callback.
			IDRegistrationCountry = ViewModel.Model.IDRegistrationCountry;
			//Register event for handling request for requery suggested.
			ViewModel.CommandManager.RequerySuggested -= CommandManager_RequerySuggested;
			ViewModel.CommandManager.RequerySuggested += CommandManager_RequerySuggested;
		}

		public override async Task<bool> OnAcceptButtonClickAsync()
		{
			// Result is set only after the save completes, so callers receive the saved model.
			await ViewModel.SaveModelAsync();
			Result = ViewModel.Model;
			return true;
		}

		private void CommandManager_RequerySuggested(object? sender, EventArgs e)
		{
			// Re-evaluated on every requery so the button follows the view model's save rules.
			IsAcceptButtonEnabled = ViewModel.CanSaveModel();
		}
	}
}
