/*
 * Sets up a browser page of sale documents. On initialization it passes a fixed search to the view
 * model: sale flow documents in the open state, dated from three months before the CESTToday value
 * up to that day, searched at startup. The base form is initialized only after that. The grid
 * callbacks read the view model's dials to style flag cells and to show names instead of raw IDs
 * in filter menus. GetStateIcon turns a state ID into icon CSS classes.
 */
using AvalancheX;
using AvalancheX.Client;
using AvalancheX.Client.Components;
using AvalancheX.Components;
using AvalancheX.Enum;
using AvalancheX.Threading;
using AvalancheX.Tools;
using AvalancheX.WasmClient.Components;
using AvalancheX.WasmClient.Properties;
using BRATEREX.Enumerations;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using VECTONX.Library.Contact;
using VECTONX.Library.Doc;
using VECTONX.Library.Sale;
using VECTONX.ViewModels.GPD.Doc;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Pages
{
    public class OrderOutBrowserBase : FormBase<DocExtBrowserViewModel>
    {
        protected override async Task OnInitializedAsync()
        {
            // The view model gets its search parameters before base.OnInitializedAsync runs, since
            // the base call comes second; AddMonths(-3) steps back three calendar months, not a
            // fixed count of days.
            await ViewModel.InitializeAsync(
                new ParameterMap()
                {
                    { "DocTypeCode", "SALE" },
                    { "IDDocObjectTypeTable", new List<int>() { (int)ObjectType.SaleFlowDocument } },
                    { "IDStateTable", new List<int>() { (int)StateEnum.Open } },
                    { "DocDateFrom", DateTimeSupport.CESTToday.AddMonths(-3) },
                    { "DocDateTo", DateTimeSupport.CESTToday },
                    { "SearchOnStartUp", true }
                });

            await base.OnInitializedAsync();
        }

        public void DocExtDataGrid_CustomizeElement(GridCustomizeElementEventArgs e)
        {
            // Only data cells of the DocFlag column are styled; headers and other columns are left
            // untouched.
            if (e.ElementType == GridElementType.DataCell && e.Column.Name == nameof(DocExtData.DocFlag))
            {
                DocExtData item = (DocExtData)e.Grid.GetDataItem(e.VisibleIndex);

                DialEntry entry = ViewModel.OrderOutWorkFlagFullDial.GetEntry(DialKey.ID, item.DocFlag);

                // The class is "workflag-" plus the dial entry's code; a flag ID with no dial
                // entry gets an empty class and so no workflag styling.
                e.CssClass = entry != null ? "workflag-" + entry.Code : string.Empty;
            }
        }

        protected void DocExtDataGrid_CustomizeFilterMenu(GridCustomizeFilterMenuEventArgs e)
        {
            // State and web shop filter items show dial names in place of IDs, and IDs missing
            // from the dial show the grid's blanks text; all other columns go through the shared
            // DxGridSupport handling.
            switch (e.DataColumn.FieldName)
            {
                case nameof(DocExtData.IDState):
                    foreach (var item in e.DataItems)
                        item.DisplayText = ViewModel.StateDial.GetEntry(DialKey.ID, (int)item.Value)?.Name ?? Resources.DxGrid_FilterMenu_Blanks;
                    break;

                case nameof(DocExtData.IDWebShop):
                    foreach (var item in e.DataItems)
                        item.DisplayText = ViewModel.ContactWebShopSettingDial.GetEntry(DialKey.ID, (int)item.Value)?.Name ?? Resources.DxGrid_FilterMenu_Blanks;
                    break;

                default:
                    DxGridSupport.CustomizeFilterMenu(e);
                    break;
            }
        }

        /// <summary>
        /// Closed, Open and Confirmed each map to their own icon; any other state ID returns an
        /// empty string, so no icon is drawn.
        /// </summary>
        protected string GetStateIcon(int idState)
        {
            switch (idState)
            {
                case (int)StateEnum.Closed:
                    return "fa-solid fa-xmark fa-fw";

                case (int)StateEnum.Open:
                    return "fa-solid fa-pen fa-fw";

                case (int)StateEnum.Confirmed:
                    return "fa-solid fa-check fa-fw";
            }

            return String.Empty;
        }
    }
}
