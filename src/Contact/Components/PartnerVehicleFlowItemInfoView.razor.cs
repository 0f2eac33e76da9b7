using AvalancheX.Extensions;
using AvalancheX.WasmClient.Components;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using VECTONX.Library.GPD.Contact;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Components;

public partial class PartnerVehicleFlowItemInfoBase : FormBase
{
   [Parameter]
   public PartnerVehicleFlowItemInfoCollection PartnerVehicleFlowItemInfoCollection { get; set; } = null!;

   protected void PartnerVehicleFlowItemInfoGrid_CustomizeGroupValueDisplayText(GridCustomizeGroupValueDisplayTextEventArgs e)
   {
      if (e.FieldName == nameof(PartnerVehicleFlowItemInfo.IDDoc))
      {
         var collection = PartnerVehicleFlowItemInfoCollection;

         // The group header for a document is built from the row's fields, for example "D-12;
         // Note: x; Internal note: y; KM: 12,345", with labels taken from the collection's
         // friendly names.
         e.DisplayText =
            $"{e.GetRowValue(nameof(PartnerVehicleFlowItemInfo.DocNumber))}; " +
            $"{collection.GetFriendlyName(nameof(PartnerVehicleFlowItemInfo.DocNote))}: {e.GetRowValue(nameof(PartnerVehicleFlowItemInfo.DocNote))}; " +
            $"{collection.GetFriendlyName(nameof(PartnerVehicleFlowItemInfo.DocNoteInternal))}: {e.GetRowValue(nameof(PartnerVehicleFlowItemInfo.DocNoteInternal))}; " +
            $"{collection.GetFriendlyName(nameof(PartnerVehicleFlowItemInfo.DocKMState))}: {((int)e.GetRowValue(nameof(PartnerVehicleFlowItemInfo.DocKMState))).ToSafeString("N0")}";
      }
   }
}
