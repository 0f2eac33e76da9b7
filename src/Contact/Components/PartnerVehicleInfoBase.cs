/*
 * Vehicle selection dialog built like the partner one. A list of contact ids initializes the view
 * model, and the selected grid row is tracked with its vehicle loaded for the detail view. The
 * accept button is enabled only while a row is selected, and accepting returns that row. A single
 * search hit closes the view with the row looked up by vehicle and owner; several hits reload the
 * grid.
 */
using System.ComponentModel;
using AvalancheX;
using AvalancheX.Client;
using AvalancheX.Client.Interfaces;
using AvalancheX.WasmClient.Components;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using VECTONX.Library.Contact;
using VECTONX.Library.GPD.Contact;
using VECTONX.ViewModels.GPD.Contact;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Components;

public partial class PartnerVehicleInfoBase : FormBase<PartnerVehicleInfoViewModel>
{
   [Parameter]
   public int[] IDContactList { get; set; } = Array.Empty<int>();

   [Parameter]
   public string SearchedText { get; set; } = string.Empty;

   [Inject]
   private IViewService ViewService { get; set; } = null!;

   /// <summary>
   /// Detail for the selected row; set only after its load finishes and only if that row is still
   /// selected.
   /// </summary>
   protected VECTONX.Library.Contact.ContactVehicle? ContactVehicle;

   protected override async Task OnInitializedAsync()
   {
      var parameterMap = new ParameterMap { { "IDContactList", IDContactList } };

      // Disabled until a non-null CurrentPartnerVehicleInfo is reported through
      // OnViewModelPropertyChanged.
      IsAcceptButtonEnabled = false;

      await ViewModel.InitializeAsync(parameterMap);

      await base.OnInitializedAsync();
   }

   public override Task<bool> OnAcceptButtonClickAsync()
   {
      Result = ViewModel.CurrentPartnerVehicleInfo;

      return base.OnAcceptButtonClickAsync();
   }

   protected override void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
   {
      base.OnViewModelPropertyChanged(sender, e);

      if (e.PropertyName == nameof(ViewModel.CurrentPartnerVehicleInfo))
      {
         IsAcceptButtonEnabled = ViewModel.CurrentPartnerVehicleInfo is not null;
      }
   }

   protected async Task PartnerVehicleInfoCollectionGrid_SelectedDataItemChanged(object obj)
   {
      var partnerVehicleInfo = (VECTONX.Library.GPD.Contact.PartnerVehicleInfo)obj;

      ViewModel.CurrentPartnerVehicleInfo = partnerVehicleInfo;
      // A cleared selection clears the detail; the load of a row that is no longer selected is dropped.
      var contactVehicle = partnerVehicleInfo is null ? null : await partnerVehicleInfo.EnsureContactLoaded();
      if (ViewModel.CurrentPartnerVehicleInfo == partnerVehicleInfo) ContactVehicle = contactVehicle;
   }

   protected void PartnerVehicleInfoCollectionGrid_UnboundColumnData(GridUnboundColumnDataEventArgs e)
   {
      // VehicleKindName is not a field of the row; its value is derived from the row's
      // IDVehicleKind by the view model.
      if (e.FieldName == "VehicleKindName")
      {
         e.Value = ViewModel.GetVehicleKindName(((VECTONX.Library.GPD.Contact.PartnerVehicleInfo)e.DataItem).IDVehicleKind);
      }
   }

   protected async Task VehicleFound((int IDContact, string SPZ, int IDContactOwner, int IDContactTypeOwner, string OwnerName) vehicle)
   {
      // A single vehicle hit is looked up by id and owner, and the view closes at once with that
      // row, or with null if the lookup returns no row.
      var partnerVehicleInfo = (await VECTONX.Library.GPD.Contact.PartnerVehicleInfoCollection.GetAsync([vehicle.IDContact], vehicle.IDContactOwner)).FirstOrDefault();
      ViewService.SetResult(partnerVehicleInfo);
   }

   protected async Task VehiclesFound(int[] idContactList)
   {
      // Detail and selection are cleared before the grid reloads with the found ids.
      ContactVehicle = null;
      ViewModel.CurrentPartnerVehicleInfo = null;

      await ViewModel.LoadModelAsync(idContactList);
   }
}
