/*
 * Code-behind for a Blazor form that shows a vehicle's flow items in a DevExpress grid. The grid's
 * group rows for the IDDoc column get a one-line summary of the document instead of the bare ID.
 */
using AvalancheX.Extensions;
using AvalancheX.WasmClient.Components;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using VECTONX.Library.GPD.Contact;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Components;

public partial class PartnerVehicleFlowItemInfoBase : FormBase
{
   /// <summary>
   /// Supplied by the parent. null! only quiets the nullable warning; the handler below reads
   /// friendly names from this collection.
   /// </summary>
   [Parameter]
   public PartnerVehicleFlowItemInfoCollection PartnerVehicleFlowItemInfoCollection { get; set; } = null!;

   protected void PartnerVehicleFlowItemInfoGrid_CustomizeGroupValueDisplayText(GridCustomizeGroupValueDisplayTextEventArgs e)
   {
      // Groups on other columns keep the grid's default text.
      if (e.FieldName == nameof(VECTONX.Library.BELSADEX.Contact.PartnerVehicleFlowItemInfo.IDDoc))
      {
         // The KM value is unboxed with (int), so it must come back as a boxed int; null or
         // another numeric type throws.
         var collection = PartnerVehicleFlowItemInfoCollection;

         // The group header for a document is built from the row's fields, for example "D-12;
         // Note: x; Internal note: y; KM: 12,345", with labels taken from the collection's
         // friendly names.
         e.DisplayText =
            $"{e.GetRowValue(nameof(VECTONX.Library.BELSADEX.Contact.PartnerVehicleFlowItemInfo.DocNumber))}; " +
            $"{collection.GetFriendlyName(nameof(VECTONX.Library.BELSADEX.Contact.PartnerVehicleFlowItemInfo.DocNote))}: {e.GetRowValue(nameof(VECTONX.Library.BELSADEX.Contact.PartnerVehicleFlowItemInfo.DocNote))}; " +
            $"{collection.GetFriendlyName(nameof(VECTONX.Library.BELSADEX.Contact.PartnerVehicleFlowItemInfo.DocNoteInternal))}: {e.GetRowValue(nameof(VECTONX.Library.BELSADEX.Contact.PartnerVehicleFlowItemInfo.DocNoteInternal))}; " +
            $"{collection.GetFriendlyName(nameof(VECTONX.Library.BELSADEX.Contact.PartnerVehicleFlowItemInfo.DocKMState))}: {((int)e.GetRowValue(nameof(VECTONX.Library.BELSADEX.Contact.PartnerVehicleFlowItemInfo.DocKMState))).ToSafeString("N0")}";
      }
   }
}
