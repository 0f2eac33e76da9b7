/*
 * Wraps the partner quick-search view model as a component. Initialization copies the parameters
 * into the view model once and subscribes to its found, many-found and not-found events. Each
 * event first pushes the model's contact id, type and name back through the two-way callbacks,
 * then raises the matching result callback.
 */
using AvalancheX;
using AvalancheX.WasmClient.Components;
using Microsoft.AspNetCore.Components;
using VECTONX.ViewModels.GPD.Contact;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Components;

public partial class PartnerQuickSearchBase : FormBase<PartnerQuickSearchViewModel>
{
   [Parameter]
   public int[] AllowedObjectTypes { get; set; } = Array.Empty<int>();

   [Parameter]
   public int[] AllowedRoles { get; set; } = Array.Empty<int>();

   [Parameter]
   public bool AllowRemoveContact { get; set; }

   [Parameter]
   public RenderFragment? Buttons { get; set; }

   [Parameter]
   public bool ClearTextIfNoResultFound { get; set; }

   [Parameter]
   public string ContactName { get; set; } = string.Empty;

   [Parameter]
   public EventCallback<string> ContactNameChanged { get; set; }

   [Parameter]
   public bool Enabled { get; set; } = true;

   /// <summary>
   /// int.MinValue is the "no contact" value used here, as for IDContactType.
   /// </summary>
   [Parameter]
   public int IDContact { get; set; } = int.MinValue;

   [Parameter]
   public EventCallback<int> IDContactChanged { get; set; }

   [Parameter]
   public int IDContactType { get; set; } = int.MinValue;

   [Parameter]
   public EventCallback<int> IDContactTypeChanged { get; set; }

   [Parameter]
   public bool IsInFilteringMode { get; set; }

   [Parameter]
   public string[] NumIDExcludedList { get; set; } = Array.Empty<string>();

   [Parameter]
   public bool OpenResultInNewWindowOnSuccess { get; set; } = true;

   [Parameter]
   public EventCallback<(int IDContact, int IDContactType, string ContactName)> ResultFound { get; set; }

   [Parameter]
   public EventCallback<int[]> ResultsFound { get; set; }

   [Parameter]
   public EventCallback ResultNotFound { get; set; }

   [Parameter]
   public string SearchedText { get; set; } = string.Empty;

   [Parameter]
   public bool ShowTitle { get; set; } = true;

   protected override async Task OnInitializedAsync()
   {
      // Parameters are copied only at initialization; values the parent changes later do not reach
      // the view model through this map.
      var parameterMap = new ParameterMap
      {
         { nameof(AllowedObjectTypes), AllowedObjectTypes },
         { nameof(AllowedRoles), AllowedRoles },
         { nameof(AllowRemoveContact), AllowRemoveContact },
         { nameof(ContactName), ContactName },
         { nameof(IDContact), IDContact },
         { nameof(IDContactType), IDContactType },
         { nameof(IsInFilteringMode), IsInFilteringMode },
         { nameof(NumIDExcludedList), NumIDExcludedList },
         { nameof(SearchedText), SearchedText }
      };

      ViewModel.ResultFound += ViewModel_ResultFound;
      ViewModel.ResultsFound += ViewModel_ResultsFound;
      ViewModel.ResultNotFound += ViewModel_ResultNotFound;

      await ViewModel.InitializeAsync(parameterMap);

      await base.OnInitializedAsync();
   }

   /// <summary>
   /// The bound contact fields are updated before ResultFound, so a handler of ResultFound already
   /// sees the new contact.
   /// </summary>
   private async Task ViewModel_ResultFound(object? sender, EventArgs e)
   {
      await RaiseContactChanged();
      await RaiseResultFound();
   }

   private async Task ViewModel_ResultsFound(object? sender, EventArgs e)
   {
      await RaiseContactChanged();
      await RaiseResultsFound();
   }

   private async Task ViewModel_ResultNotFound(object? sender, EventArgs e)
   {
      // Only the search text is cleared; the contact fields are still forwarded below as the model
      // now holds them.
      if (ClearTextIfNoResultFound)
      {
         ViewModel.Model.SearchedText = string.Empty;
      }

      await RaiseContactChanged();
      await RaiseResultNotFound();
   }

   /// <summary>
   /// Callbacks fire in the order id, type, name. An EventCallback the parent did not bind
   /// completes without doing anything.
   /// </summary>
   private async Task RaiseContactChanged()
   {
      await IDContactChanged.InvokeAsync(ViewModel.Model.IDContact);
      await IDContactTypeChanged.InvokeAsync(ViewModel.Model.IDContactType);
      await ContactNameChanged.InvokeAsync(ViewModel.Model.ContactName);
   }

   private async Task RaiseResultFound()
   {
      var model = ViewModel.Model;

      await ResultFound.InvokeAsync((model.IDContact, model.IDContactType, model.ContactName));
   }

   private async Task RaiseResultsFound()
   {
      // Passes the view model's list of found contact ids, which a parent such as PartnerInfoBase
      // uses to reload its grid.
      await ResultsFound.InvokeAsync(ViewModel.IDContactList);
   }

   private async Task RaiseResultNotFound()
   {
      await ResultNotFound.InvokeAsync();
   }
}
