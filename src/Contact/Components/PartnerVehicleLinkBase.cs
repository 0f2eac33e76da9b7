/*
 * Form component for a vehicle link. On each parameter set it takes the country's phone prefix and
 * shows the passed link as the model. The prefix shows as the driver phone text only while that
 * box has focus. Typing in the owner combo box stores the text and reloads the partner hints.
 * Choosing a hint runs the view model's set-owner command.
 */
using AvalancheX;
using AvalancheX.Client.Components;
using AvalancheX.Tools;
using AvalancheX.WasmClient.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using VECTONX.Library.Contact;
using VECTONX.Library.GPD.Contact;
using VECTONX.ViewModels.GPD.Contact;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Components;

public partial class PartnerVehicleLinkBase : FormBase<PartnerVehicleLinkViewModel>
{
   [Parameter]
   public int IDCountry { get; set; } = int.MinValue;

   [Parameter]
   public VECTONX.Library.GPD.Contact.PartnerVehicleLink PartnerVehicleLink { get; set; } = null!;

   /// <summary>
   /// Holds the phone prefix of IDCountry, refreshed on each parameter set.
   /// </summary>
   protected string DriverPhoneNullText = string.Empty;

   /// <summary>
   /// Holds the prefix only while the phone box is focused, and is empty otherwise.
   /// </summary>
   protected string DriverPhonePrefix = string.Empty;

   protected override async Task OnInitializedAsync()
   {
      var parameterMap = new ParameterMap();

      await ViewModel.InitializeAsync(parameterMap);

      await base.OnInitializedAsync();
   }

   protected override async Task OnParametersSetAsync()
   {
      await base.OnParametersSetAsync();

      // With IDCountry still int.MinValue, the prefix is whatever GetCountryPhonePrefix returns
      // for that value.
      DriverPhoneNullText = ViewModel.GetCountryPhonePrefix(IDCountry);
      ViewModel.Model = PartnerVehicleLink;
   }

   protected void DriverPhoneTextBox_OnFocusIn(FocusEventArgs e)
   {
      DriverPhonePrefix = DriverPhoneNullText;
   }

   protected void DriverPhoneTextBox_OnFocusOut(FocusEventArgs e)
   {
      DriverPhonePrefix = string.Empty;
   }

   protected async Task OwnerNameComboBox_OnInput(ChangeEventArgs e)
   {
      // Non-string input is stored as an empty name before the hint list is reloaded.
      ViewModel.Model.OwnerName = e.Value as string ?? string.Empty;
      await ViewModel.LoadPartnerHintCollectionAsync();
   }

   protected void OwnerNameComboBox_ValueChanged(PartnerHint obj)
   {
      ViewModel.SetOwnerCommand.Execute(obj);
   }
}
