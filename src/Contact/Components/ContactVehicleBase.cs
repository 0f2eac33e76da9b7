/*
 * Blazor form component that edits a vehicle record handed in by its parent. Each time parameters
 * arrive it loads the model-series list for the vehicle's brand and the model list for its series,
 * then makes the vehicle the view model's Model. The selection handlers write the new id into that
 * model before loading the list that depends on it. Registration-country changes are passed back
 * to the parent. A nested binder shows the vehicle's numeric fields to editors as nullable values.
 */
using AvalancheX;
using AvalancheX.Extensions;
using AvalancheX.Tools;
using AvalancheX.WasmClient.Components;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using VECTONX.Library.Contact;
using VECTONX.Library.Core;
using VECTONX.ViewModels.GPD.Contact;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Components;

public partial class ContactVehicleBase : FormBase<ContactVehicleViewModel>
{
   /// <summary>
   /// Becomes ViewModel.Model on every parameter set, and the change handlers below write into
   /// ViewModel.Model.
   /// </summary>
   [Parameter] public VECTONX.Library.Contact.ContactVehicle ContactVehicle { get; set; } = null!;
   /// <summary>
   /// Invoked with the model's registration country only after OnIDRegistrationCountryChanged has
   /// stored the new value.
   /// </summary>
   [Parameter] public EventCallback<int> IDRegistrationCountryChanged { get; set; }
   [Parameter] public Orientation Orientation { get; set; }

   protected override async Task OnInitializedAsync()
   {
      var parameterMap = new ParameterMap();

      await ViewModel.InitializeAsync(parameterMap);

      await base.OnInitializedAsync();
   }

   protected override async Task OnParametersSetAsync()
   {
      await base.OnParametersSetAsync();

      // A null vehicle skips both list loads but is still assigned to the model, and the change
      // handlers would then dereference a null Model.
      if (ContactVehicle is not null)
      {
         // int.MinValue is treated as "no selection", so a vehicle without a series or brand loads
         // no list for that level.
         if (ContactVehicle.IDVehicleModelSerie != int.MinValue)
         {
            await ViewModel.EnsureVehicleModelDialLoaded(ContactVehicle.IDVehicleModelSerie);
         }

         if (ContactVehicle.IDVehicleBrand != int.MinValue)
         {
            await ViewModel.EnsureVehicleModelSerieDialLoaded(ContactVehicle.IDVehicleBrand);
         }
      }

      // The model is assigned after the lists are loaded, and again on every parameter set, so a
      // new vehicle from the parent replaces the one being edited.
      ViewModel.Model = ContactVehicle;
   }

   protected async Task OnIDRegistrationCountryChanged(int idRegistrationCountry)
   {
      ViewModel.Model.IDRegistrationCountry = idRegistrationCountry;

      await RaiseIDRegistrationCountryChanged();
   }

   /// <summary>
   /// Only the series list for the new brand is loaded here; the series and model ids already on
   /// the model are left as they are.
   /// </summary>
   protected async Task OnIDVehicleBrandChanged(int idVehicleBrand)
   {
      ViewModel.Model.IDVehicleBrand = idVehicleBrand;

      await ViewModel.EnsureVehicleModelSerieDialLoaded(idVehicleBrand);
   }

   /// <summary>
   /// Same pattern one level down: store the series id, then load the model list that belongs to
   /// it.
   /// </summary>
   protected async Task OnIDVehicleModelSerieChanged(int idVehicleModelSerie)
   {
      ViewModel.Model.IDVehicleModelSerie = idVehicleModelSerie;

      await ViewModel.EnsureVehicleModelDialLoaded(idVehicleModelSerie);
   }

   private async Task RaiseIDRegistrationCountryChanged()
   {
      await IDRegistrationCountryChanged.InvokeAsync(ViewModel.Model.IDRegistrationCountry);
   }

   /// <summary>
   /// Wraps the vehicle so that editors bound to these properties read through ToNullable and write
   /// back through ToValue.
   /// </summary>
   protected sealed class ContactVehicleBinder(VECTONX.Library.Contact.ContactVehicle source) : BinderBase<VECTONX.Library.Contact.ContactVehicle>(source)
   {
      public int? EngineMaxPower
      {
         get => Source.EngineMaxPower.ToNullable();
         set => Source.EngineMaxPower = value.ToValue();
      }
      public int? EngineStrokeVolume
      {
         get => Source.EngineStrokeVolume.ToNullable();
         set => Source.EngineStrokeVolume = value.ToValue();
      }
      public int? ManufactureYear
      {
         get => Source.ManufactureYear.ToNullable();
         set => Source.ManufactureYear = value.ToValue();
      }
      public int? KMState
      {
         get => Source.KMState.ToNullable();
         set => Source.KMState = value.ToValue();
      }
      public decimal? TyreRimDimensionSummer
      {
         get => Source.TyreRimDimensionSummer.ToNullable();
         set => Source.TyreRimDimensionSummer = value.ToValue();
      }
      public decimal? TyreRimDimensionWinter
      {
         get => Source.TyreRimDimensionWinter.ToNullable();
         set => Source.TyreRimDimensionWinter = value.ToValue();
      }
   }
}
