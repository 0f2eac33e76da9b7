/*
 * Form base that loads the contact text collection of a passed-in vehicle before marking it ready.
 * IsContactVehicleInitialized stays false for a null vehicle and while the load runs.
 */
using AvalancheX.WasmClient.Components;
using Microsoft.AspNetCore.Components;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Components;

public partial class ContactVehicleRegisterBase : FormBase
{
   /// <summary>
   /// Stays false until the text collection load finishes, so markup can hold off until then.
   /// </summary>
   protected bool IsContactVehicleInitialized;

   [Parameter]
   public VECTONX.Library.Contact.ContactVehicle ContactVehicle { get; set; } = null!;

   protected override async Task OnInitializedAsync()
   {
      if (ContactVehicle is not null)
      {
         await ContactVehicle.EnsureContactTextCollectionLoadedAsync();

         IsContactVehicleInitialized = true;
      }

      await base.OnInitializedAsync();
   }

   protected override async Task OnParametersSetAsync()
   {
      // Reset first, so a vehicle arriving with new parameters is never shown as ready while its
      // texts are still loading.
      IsContactVehicleInitialized = false;

      if (ContactVehicle is not null)
      {
         await ContactVehicle.EnsureContactTextCollectionLoadedAsync();

         IsContactVehicleInitialized = true;
      }

      await base.OnParametersSetAsync();
   }
}
