/*
 * Parameters of the partner info component, each defaulting to an empty array or string. Of these,
 * the component's own initialization reads only ContactIDs.
 */
using Microsoft.AspNetCore.Components;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Components;

public partial class PartnerInfoBase
{
   [Parameter]
   public int[] AllowedObjectTypes { get; set; } = Array.Empty<int>();

   [Parameter]
   public int[] AllowedRoles { get; set; } = Array.Empty<int>();

   [Parameter]
   public string ContactIDs { get; set; } = string.Empty;

   [Parameter]
   public string[] NumIDExcludedList { get; set; } = Array.Empty<string>();

   [Parameter]
   public string SearchedText { get; set; } = string.Empty;
}
