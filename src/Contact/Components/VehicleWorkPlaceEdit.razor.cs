using AvalancheX;
using AvalancheX.Extensions;
using AvalancheX.WasmClient.Components;

using DevExpress.Blazor;

using Microsoft.AspNetCore.Components;

using VECTONX.Library.GPD.Contact;
using VECTONX.ViewModels.GPD.Contact;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Components;

/// <summary>
/// Code-behind for editing one workplace's vehicle kinds, work types, largest tyre size and booking
/// lead time.
/// </summary>
public class VehicleWorkPlaceEditBase : FormBase<VehicleWorkPlaceEditViewModel>
{
    #region Parameters

    [Parameter]
    public VehicleWorkPlaceEdit VehicleWorkPlaceEdit { get; set; }

    #endregion Parameters

    /// <summary>
    /// Runs on every parameter set, so the view model is initialized again whenever the parent
    /// re-renders this component.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        ParameterMap parameters = new()
        {
            { nameof(VehicleWorkPlaceEdit), VehicleWorkPlaceEdit }
        };
        await ViewModel.InitializeAsync(parameters);

        await base.OnParametersSetAsync();
    }

    #region ListBox

    /// <summary>
    /// BeginUpdate and EndUpdate wrap the assignment so the drop-down redraws once; ToArray yields
    /// the int[] the display-text handlers expect.
    /// </summary>
    protected void ListBox_ValuesChanged(IEnumerable<int> values, IDropDownBox dropDownBox)
    {
        dropDownBox.BeginUpdate();
        dropDownBox.Value = values.ToArray();
        dropDownBox.EndUpdate();
    }

    #endregion ListBox

    #region DropDown

    protected string VehicleKindDropDownBox_QueryDisplayText(DropDownBoxQueryDisplayTextContext e)
    {
        // Any value other than a non-empty int array shows as blank text.
        return e.Value is int[] ids && ids.Length > 0 ? ViewModel.GetVehicleKindNames(ids) : string.Empty;
    }

    protected string WorkTypeDropDownBox_QueryDisplayText(DropDownBoxQueryDisplayTextContext e)
    {
        return e.Value is int[] ids && ids.Length > 0 ? ViewModel.GetWorkTypeNames(ids) : string.Empty;
    }

    #endregion DropDown

    /// <summary>
    /// Exposes the numeric fields as int? so an input can leave them empty; ToNullable and ToValue
    /// convert between that and the stored values.
    /// </summary>
    protected sealed class VehicleWorkPlaceEditBinder : BinderBase<VehicleWorkPlaceEdit>
    {
        public VehicleWorkPlaceEditBinder(VehicleWorkPlaceEdit source)
            : base(source)
        {
        }

        public int? MaxTyreDimension
        {
            get => Source.MaxTyreDimension.ToNullable();
            set => Source.MaxTyreDimension = value.ToValue();
        }

        public int? ReservationWorkDaysDelay
        {
            get => Source.ReservationWorkDaysDelay.ToNullable();
            set => Source.ReservationWorkDaysDelay = value.ToValue();
        }
    }
}
