/*
 * Page for one outgoing order. It initializes the view model from the route's IDDoc, moves a newly
 * saved order to its own address, passes customer and vehicle search results to view-model
 * commands, and maps order states to CSS classes and icons. Two nested binders adapt model fields
 * for edit controls: they turn stored ints and dates into nullables and the DocFlag enum into an
 * int.
 */
using AvalancheX;
using AvalancheX.Enum;
using AvalancheX.Extensions;
using AvalancheX.WasmClient.Components;
using AvalancheX.WasmClient.Services;
using Microsoft.AspNetCore.Components;
using BRATEREX.Library.BELSADEX.Doc;
using VECTONX.Library.BELSADEX.Contact;
using VECTONX.ViewModels.BELSADEX.Models;
using VECTONX.ViewModels.BELSADEX.Sale;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Pages;

public class OrderOutBase : FormBase<OrderOutViewModel>
{
	[Inject] protected DxDateEditLocalizer DxDateEditLocalizer { get; set; }
	[Inject] protected NavigationManager NavigationManager { get; set; }

	[Parameter] public int? IDDoc { get; set; }

	protected override async Task OnParametersSetAsync()
	{
		// A missing IDDoc is sent as int.MinValue, so the map always holds the key.
		var parameters = new ParameterMap
		{
			{ nameof(IDDoc), this.IDDoc ?? int.MinValue }
		};

		// This runs on every parameter set, so routing to another IDDoc reinitializes the model
		// before the base step.
		await ViewModel.InitializeAsync(parameters);
		await base.OnParametersSetAsync();
	}

	/// <summary>A new order, once saved, stands at its own address.</summary>
	protected override void OnAfterRender(bool firstRender)
	{
		// This runs after each render. It navigates only when the route had no IDDoc, the model is
		// no longer new and the view model is idle, and replace keeps the address without an ID
		// out of browser history. Once the route carries the ID, the condition stops holding.
		if (this.IDDoc == null && ViewModel.Model is { IsNew: false } orderOut && !ViewModel.IsBusy)
			NavigationManager.NavigateTo($"/sale/orderout/{orderOut.IDDoc}", replace: true);
	}

	protected async Task CustomerFound((int idContact, int idContactType, string name) customer)
	{
		// The search tuple is copied field by field into the command data.
		await this.ViewModel.SetOrderOutDocContactRoleCustomerCommand.ExecuteAsync(new DocContactRoleCustomerData
		{
			IDContact = customer.idContact,
			IDContactType = customer.idContactType,
			Name = customer.name
		});
	}

	protected async Task VehicleFound((int idContact, string spz, int idContactOwner, int idContactTypeOwner, string ownerName) vehicle)
	{
		await this.ViewModel.SetOrderOutDocContactRoleVehicleCommand.ExecuteAsync(new DocContactRoleVehicleData
		{
			IDContact = vehicle.idContact,
			SPZ = vehicle.spz,
			IDContactOwner = vehicle.idContactOwner,
			IDContactTypeOwner = vehicle.idContactTypeOwner,
			OwnerName = vehicle.ownerName,
		});
	}

	protected string GetStateClass(int idState)
	{
		string stateClass;

		// Open gets Bootstrap's danger background and Confirmed its info background, both with
		// white text; every other state gets no class.
		switch (idState)
		{
			case (int)StateEnum.Open:
				stateClass = "bg-danger text-white";
				break;

			case (int)StateEnum.Confirmed:
				stateClass = "bg-info text-white";
				break;

			default:
				stateClass = string.Empty;
				break;
		}

		return stateClass;
	}

	protected string GetStateIcon(int idState)
	{
		string stateClass;

		// Closed, Open and Confirmed get Font Awesome cross, pen and check icons, and any other
		// state gets an empty class.
		switch (idState)
		{
			case (int)StateEnum.Closed:
				stateClass = "fa-solid fa-xmark fa-fw";
				break;

			case (int)StateEnum.Open:
				stateClass = "fa-solid fa-pen fa-fw";
				break;

			case (int)StateEnum.Confirmed:
				stateClass = "fa-solid fa-check fa-fw";
				break;

			default:
				stateClass = string.Empty;
				break;
		}

		return stateClass;
	}

	protected sealed class OrderOutBinder : BinderBase<VECTONX.Library.BELSADEX.Sale.OrderOut>
	{
		public OrderOutBinder(VECTONX.Library.BELSADEX.Sale.OrderOut source)
			: base(source)
		{ }

		/// <summary>
		/// Reads go through ToNullable and writes through ToValue, so edit controls can bind a
		/// nullable int to the stored KMState.
		/// </summary>
		public int? KMState { get => this.Source.KMState.ToNullable(); set => this.Source.KMState = value.ToValue(); }

		/// <summary>
		/// The enum is cast to and from int for controls that bind integers, and any int is cast
		/// back on write.
		/// </summary>
		public int WorkFlag { get => (int)this.Source.WorkFlag; set => this.Source.WorkFlag = (DocFlag)value; }
	}

	protected sealed class VehicleDataBinder : BinderBase<VehicleData>
	{
		public VehicleDataBinder(VehicleData source)
			: base(source)
		{ }

		/// <summary>
		/// The same nullable conversion as in OrderOutBinder, applied to the vehicle's KM and STK
		/// date.
		/// </summary>
		public int? KM { get => this.Source.KM.ToNullable(); set => this.Source.KM = value.ToValue(); }

		public DateTime? STKDate { get => this.Source.STKDate.ToNullable(); set => this.Source.STKDate = value.ToValue(); }
	}
}
