/*
 * Connects a vehicle quick-search form to its view model. On initialization it copies seven
 * parameters into a ParameterMap, attaches handlers to three view-model events and then
 * initializes the view model with that map. Each handler first sends the model's current IDContact
 * and SPZ back through the two changed callbacks, so two-way bound parents stay in step. It then
 * raises the outcome callback for one result, several results or none.
 */
using AvalancheX;
using AvalancheX.Client;
using AvalancheX.Threading;
using AvalancheX.WasmClient.Components;

using Microsoft.AspNetCore.Components;

using VECTONX.ViewModels.GPD.Contact;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Components;

public class PartnerVehicleQuickSearchBase : FormBase<PartnerVehicleQuickSearchViewModel>
{
    #region Parameters

    [Parameter]
    public bool AllowEmptySearchText { get; set; }

    [Parameter]
    public bool AllowRemoveContact { get; set; }

    [Parameter]
    public RenderFragment? Buttons { get; set; }

    [Parameter]
    public bool ClearTextIfNoResultFound { get; set; }

    [Parameter]
    public bool Enabled { get; set; } = true;

    [Parameter]
    public EventCallback<int> IDContactChanged { get; set; }

    /// <summary>
    /// Defaults to int.MinValue unless the parent binds a contact, and that value goes into the
    /// view model's parameter map unchanged.
    /// </summary>
    [Parameter]
    public int IDContact { get; set; } = int.MinValue;

    [Parameter]
    public bool IsInFilteringMode { get; set; }

    [Parameter]
    public bool OpenResultInNewWindowOnSuccess { get; set; } = true;

    /// <summary>
    /// Carries the found contact's id and SPZ plus the owner id, owner type id and owner name, all
    /// read from the view model's Model when the event fires.
    /// </summary>
    [Parameter]
    public EventCallback<(int IDContact, string SPZ, int IDContactOwner, int IDContactTypeOwner, string OwnerName)> ResultFound { get; set; }

    [Parameter]
    public EventCallback<int[]> ResultsFound { get; set; }

    [Parameter]
    public EventCallback ResultNotFound { get; set; }

    [Parameter]
    public string SearchedText { get; set; } = string.Empty;

    [Parameter]
    public string SelectorViewCode { get; set; } = string.Empty;

    [Parameter]
    public bool ShowStandaloneSearchButton { get; set; }

    [Parameter]
    public bool ShowTitle { get; set; } = true;

    [Parameter]
    public string SPZ { get; set; } = string.Empty;

    [Parameter]
    public EventCallback<string> SPZChanged { get; set; }

    #endregion Parameters

    protected override async Task OnInitializedAsync()
    {
        // The parameters are read only here, once per component instance, so later changes from
        // the parent are not forwarded to the view model by this class.
        ParameterMap parameters = new()
        {
            { nameof(AllowEmptySearchText), AllowEmptySearchText },
            { nameof(AllowRemoveContact), AllowRemoveContact },
            { nameof(IDContact), IDContact },
            { nameof(IsInFilteringMode), IsInFilteringMode },
            { nameof(SearchedText), SearchedText },
            { nameof(SelectorViewCode), SelectorViewCode },
            { nameof(SPZ), SPZ }
        };

        // Handlers are attached before InitializeAsync, so an outcome raised while the view model
        // initializes still reaches the callbacks.
        ViewModel.ResultFound += ViewModel_ResultFound;
        ViewModel.ResultsFound += ViewModel_ResultsFound;
        ViewModel.ResultNotFound += ViewModel_ResultNotFound;
        await ViewModel.InitializeAsync(parameters);

        await base.OnInitializedAsync();
    }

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
        // The text is cleared before any callback runs, so the model already holds the empty
        // search text when parents are notified.
        if (ClearTextIfNoResultFound)
        {
            ViewModel.Model.SearchedText = string.Empty;
        }

        await RaiseContactChanged();
        await RaiseResultNotFound();
    }

    private async Task RaiseContactChanged()
    {
        // IDContact is raised before SPZ. An EventCallback the parent never bound does nothing, so
        // the component also works without two-way binding.
        await IDContactChanged.InvokeAsync(ViewModel.Model.IDContact);
        await SPZChanged.InvokeAsync(ViewModel.Model.SPZ);
    }

    private async Task RaiseResultFound()
    {
        PartnerVehicleQuickSearchViewModel.QuickSearchModel model = ViewModel.Model;
        await ResultFound.InvokeAsync((model.IDContact, model.SPZ, model.IDContactOwner, model.IDContactTypeOwner, model.OwnerName));
    }

    private async Task RaiseResultsFound()
    {
        // Passes the view model's IDContactList as a whole, whereas ResultFound reads single
        // fields from the model.
        await ResultsFound.InvokeAsync(ViewModel.IDContactList);
    }

    private async Task RaiseResultNotFound()
    {
        await ResultNotFound.InvokeAsync();
    }
}
