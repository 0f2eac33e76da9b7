/*
 * Partner selection dialog. It initializes its view model from a contact-id parameter and keeps
 * the grid's current row in the view model. It loads that row's contact so a company or person
 * detail component can be shown dynamically. The accept button is enabled only while a row is
 * selected, and accepting returns that row as the result. A single search hit closes the view
 * immediately with the looked-up row. Several hits reload the grid from an XML list of contact
 * ids.
 */
using System.ComponentModel;
using System.Xml.Linq;
using AvalancheX;
using AvalancheX.Client;
using AvalancheX.Client.Interfaces;
using AvalancheX.WasmClient.Components;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using VECTONX.Library.Contact;
using VECTONX.ViewModels.GPD.Contact;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Components;

public partial class PartnerInfoBase : FormBase<PartnerInfoViewModel>
{
   [Inject]
   private IViewService ViewService { get; set; } = null!;

   /// <summary>
   /// Detail object for the selected row; its runtime type chooses the component rendered by
   /// GetContactComponentType.
   /// </summary>
   protected VECTONX.Library.Core.Contact? Contact;

   protected override async Task OnInitializedAsync()
   {
      var parameterMap = new ParameterMap { { "ContactIDs", ContactIDs } };

      // Disabled until OnViewModelPropertyChanged sees a non-null CurrentPartnerInfo.
      IsAcceptButtonEnabled = false;

      await ViewModel.InitializeAsync(parameterMap);

      await base.OnInitializedAsync();
   }

   public override Task<bool> OnAcceptButtonClickAsync()
   {
      // The selected row becomes the dialog result before the base handling runs.
      Result = ViewModel.CurrentPartnerInfo;

      return base.OnAcceptButtonClickAsync();
   }

   protected override void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
   {
      base.OnViewModelPropertyChanged(sender, e);

      if (e.PropertyName == nameof(ViewModel.CurrentPartnerInfo))
      {
         IsAcceptButtonEnabled = ViewModel.CurrentPartnerInfo is not null;
      }
   }

   protected void PartnerInfoCollectionGrid_CustomizeFilterMenu(GridCustomizeFilterMenuEventArgs e)
   {
      // Object-type filter items show names looked up in ObjectTypeDial by id; an id with no entry
      // shows the grid's "blanks" text. All other columns use the shared filter-menu handling.
      if (e.DataColumn.FieldName == nameof(VECTONX.Library.Contact.PartnerInfo.IDObjectType))
      {
         foreach (GridFilterMenuDataItem dataItem in e.DataItems)
         {
            dataItem.DisplayText = 
               ViewModel.ObjectTypeDial.GetEntry("ID", (int)dataItem.Value)?.Name
                  ?? AvalancheX.WasmClient.Properties.Resources.DxGrid_FilterMenu_Blanks;
         }
      }
      else
      {
         DxGridSupport.CustomizeFilterMenu(e);
      }
   }

   protected async Task PartnerInfoCollectionGrid_SelectedItemChanged(object obj)
   {
      var partnerInfo = (VECTONX.Library.Contact.PartnerInfo)obj;

      ViewModel.CurrentPartnerInfo = partnerInfo;
      // The row is selected before its contact is loaded, so the grid selection updates even while
      // the contact detail is still loading; a cleared selection clears the detail, and the load of
      // a row that is no longer selected is dropped.
      var contact = partnerInfo is null ? null : await partnerInfo.EnsureContactLoaded();
      if (ViewModel.CurrentPartnerInfo == partnerInfo) Contact = contact;
   }

   protected async Task PartnerFound((int IDContact, int IDContactType, string ContactName) partner)
   {
      // The single id is wrapped in the same XML form as GetContactIDs, and the first returned
      // row, or null if there is none, is set as the view result.
      var partnerInfo = (await PartnerInfoCollection.GetAsync(GetContactIDs([partner.IDContact]))).FirstOrDefault();
      ViewService.SetResult(partnerInfo);
   }

   protected async Task PartnersFound(int[] idContactList)
   {
      // Selection and detail are cleared before the reload, so no row from the old list stays
      // selected.
      Contact = null;
      ViewModel.CurrentPartnerInfo = null;

      await ViewModel.LoadModelAsync(GetContactIDs(idContactList));
   }

   /// <summary>
   /// A contact that is neither a company nor a person, including null, maps to the empty Dummy
   /// component.
   /// </summary>
   protected Type GetContactComponentType()
   {
      return Contact switch
      {
         VECTONX.Library.Core.ContactCompany => typeof(BRATEREX.WebClient.Views.BELSADEX.Areas.Core.Components.ContactCompany),
         VECTONX.Library.Core.ContactPerson => typeof(BRATEREX.WebClient.Views.BELSADEX.Areas.Core.Components.ContactPerson),
         _ => typeof(Dummy)
      };
   }

   protected Dictionary<string, object> GetContactComponentParameters()
   {
      // The key is the type name, matching the ContactCompany or ContactPerson parameter of the
      // chosen component; the fallback is an empty dictionary for Dummy.
      return Contact switch
      {
         VECTONX.Library.Core.ContactCompany contactCompany => new(1) { { nameof(VECTONX.Library.Core.ContactCompany), contactCompany } },
         VECTONX.Library.Core.ContactPerson contactPerson => new(1) { { nameof(VECTONX.Library.Core.ContactPerson), contactPerson } },
         _ => []
      };
   }

   /// <summary>
   /// For ids [5, 7] this returns a Contacts element holding two Contact elements with
   /// IDContact="5" and IDContact="7", printed as indented XML with no declaration.
   /// </summary>
   private string GetContactIDs(int[] idContactList)
   {
      var contactIDList = new XElement("Contacts", idContactList
         .Select(i => new XElement("Contact", new XAttribute("IDContact", i))));

      return new XDocument(contactIDList).ToString();
   }

   private sealed class Dummy : ComponentBase;
}
