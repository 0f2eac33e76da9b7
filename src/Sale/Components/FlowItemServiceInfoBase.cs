/*
 * Supplies the parameters and behaviour behind the service-item picker. Each parameter set passes
 * six filter values to the view model's InitializeAsync, with the accept button disabled first.
 * The button is then re-enabled only from the view model's RequerySuggested event. Accept returns
 * the view model's selected items as the form result. GetTreePath builds the "/"-separated path
 * that the picker shows for a node.
 */
using AvalancheX;
using AvalancheX.WasmClient.Components;
using Microsoft.AspNetCore.Components;
using VECTONX.ViewModels.GPD.Sale;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components;

public partial class FlowItemServiceInfoBase :
        FormBase<FlowItemServiceInfoViewModel> {
    //    #region Properties

    [Parameter]
    public int IDItemSortiment { get; set; } = int.MinValue;

    [Parameter]
    public int IDOrderingType { get; set; } = int.MinValue;

    [Parameter]
    public int IDCurrency { get; set; } = int.MinValue;

    [Parameter]
    public int IDContactCustomer { get; set; } = int.MinValue;

    [Parameter]
    public int IDTaxRule { get; set; } = int.MinValue;

    [Parameter]
    public DateTime VATDate { get; set; } = DateTime.MinValue;

    //    #endregion

    //    #region Methods

    protected override void OnInitialized() {
        base.OnInitialized();

        ViewModel.CommandManager.RequerySuggested += CommandManager_RequerySuggested;
    }

    protected override async Task OnParametersSetAsync() {
        ParameterMap args = new ParameterMap(6) {
            { "IDItemSortiment", IDItemSortiment },
            { "IDOrderingType", IDOrderingType },
            { "IDCurrency", IDCurrency },
            { "IDContactCustomer", IDContactCustomer },
            { "IDTaxRule", IDTaxRule },
            { "VATDate", VATDate },
        };

        // Accept is disabled before the view model reloads, so a stale selection cannot be
        // accepted while new data loads.
        IsAcceptButtonEnabled = false;

        await ViewModel.InitializeAsync(args);
        await base.OnParametersSetAsync();
    }

    public override Task<bool> OnAcceptButtonClickAsync() {
        Result = ViewModel.SelectedFlowItemServiceInfoList;
        return base.OnAcceptButtonClickAsync();
    }

    //        #region Misc. methods

    private void CommandManager_RequerySuggested(object sender, EventArgs e) {
        var selcolection = ViewModel.SelectedFlowItemServiceInfoList;
        // Accept is enabled only when the selection is non-empty, at least one selected item has
        // an amount above 0, and every item on the current level is valid. A null or empty
        // selection gives false.
        IsAcceptButtonEnabled = selcolection != null && selcolection.Length > 0 ?
            selcolection.Any(i => i.Amount > 0) &&
            ViewModel.LevelFlowItemServiceInfoCollection.All(i => i.IsValid) :
            false;
    }

    //        #endregion

    //        #region Declared UI related (component) methods

    protected string GetTreePath(VECTONX.Library.GPD.Sale.FlowItemServiceInfo obj) {
        AvalancheX.Tools.ITreeCollection collection = obj.Collection;
        // The array has one slot per level, from the root at index 0 to the node itself. Each step
        // up writes the parent's name into its own level's slot. For example, "Oil" at level 2
        // under "Engine" and "Service" gives "Service / Engine / Oil". This relies on each parent
        // sitting exactly one level higher.
        string[] tokens = new string[obj.Level + 1];

        do {
            tokens[obj.Level] = obj.ItemName;
            obj = (VECTONX.Library.GPD.Sale.FlowItemServiceInfo)collection.GetItem(obj.IDParent);
        } while (obj != null);

        return String.Join(" / ", tokens);
    }

    //        #endregion

    //    #endregion
}
