using AvalancheX;
using AvalancheX.Client;
using AvalancheX.WasmClient.Components;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using VECTONX.Library.GPD.Contact;
using VECTONX.ViewModels.GPD.Contact;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Pages
{
	/// <summary>
	/// Base class for the <see cref="PartnerVehicleInfoPage"/> page.
	/// </summary>
	/// <note>
	/// If you create multiple pages for the same <see cref="Model"/> type, please create a <em>&lt;ModelName&gt;Editor.razor.cs</em> class manually and move the code that is not page-specific into it.
	/// </note>
	public class PartnerVehicleInfoPageBase : FormBase<PartnerVehicleInfoViewModel>
	{
		/// <summary>
		/// Gets or sets identifier of the contact of the vehicle.
		/// </summary>
		[Parameter]
		public int[] IDContactList {  get; set; } = Array.Empty<int>();
		/// <summary>
		/// Gets or sets vehicle search condition.
		/// </summary>
		[Parameter]
		public string SearchedText { get; set; } = string.Empty;

		protected int ActiveTabIndex;
		protected VECTONX.Library.GPD.Contact.PartnerVehicleEdit? PartnerVehicleEdit;

		protected override async Task OnInitializedAsync()
		{
			ParameterMap parameterMap = new()
			{
				{ nameof(IDContactList), IDContactList },
			};

			IsAcceptButtonEnabled = false;
			await ViewModel.InitializeAsync(parameterMap);
			await base.OnInitializedAsync();
		}

		public override Task<bool> OnAcceptButtonClickAsync()
		{
			// Result must be set before the base call, which closes the form with that value.
			Result = ViewModel.CurrentPartnerVehicleInfo;
			return base.OnAcceptButtonClickAsync();
		}

		protected override void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnViewModelPropertyChanged(sender, e);

			// Accept is enabled only while a vehicle is selected; clearing the selection disables
			// it again.
			if (e.PropertyName == nameof(ViewModel.CurrentPartnerVehicleInfo))
			{
				IsAcceptButtonEnabled = ViewModel.CurrentPartnerVehicleInfo != null;
			}
		}

		protected async Task OpenPartnerVehicleEditToolbarItem_Click(ToolbarItemClickEventArgs e)
		{
			await ViewModel.OpenPartnerVehicleEditCommand.ExecuteAsync(null);
			PartnerVehicleEdit = ViewModel.CurrentPartnerVehicleInfo.Partner;
		}

		protected VECTONX.Library.Store.VehicleWheelStoreCollection? VehicleWheelStoreCollection;

		protected async Task PartnerVehicleInfoCollectionGrid_SelectedDataItemChanged(object obj)
		{
			// Grid rows are PartnerVehicleInfo items, or null when the selection is cleared; any
			// other row type throws here.
			PartnerVehicleInfo partnerVehicleInfo = (PartnerVehicleInfo)obj;
			ViewModel.CurrentPartnerVehicleInfo = partnerVehicleInfo;
			// Partner details and stored wheels are loaded for the selected row on demand, in this
			// order, before the detail panels show them; no row clears them, and the loads of a row
			// that is no longer selected are dropped.
			var partnerVehicleEdit = partnerVehicleInfo is null ? null : await partnerVehicleInfo.EnsurePartnerLoadedAsync();
			var vehicleWheelStoreCollection = partnerVehicleInfo is null ? null : await partnerVehicleInfo.EnsureVehicleWheelStoreCollectionLoaded();
			if (ViewModel.CurrentPartnerVehicleInfo != partnerVehicleInfo) return;
			PartnerVehicleEdit = partnerVehicleEdit;
			VehicleWheelStoreCollection = vehicleWheelStoreCollection;
		}

		protected void PartnerVehicleInfoCollectionGrid_UnboundColumnData(GridUnboundColumnDataEventArgs e)
		{
			if (e.FieldName == "VehicleKindName")
			{
				// The vehicle kind name is not stored on the row. It is looked up from the row's
				// IDVehicleKind each time the grid asks for the column.
				e.Value = ViewModel.GetVehicleKindName(((VECTONX.Library.GPD.Contact.PartnerVehicleInfo)e.DataItem).IDVehicleKind);
			}
		}

		protected async Task VehicleFound((int idContact, string spz, int idPartner, int idPartnerType, string partnerName) vehicle)
		{
			// Only the contact ID of the found vehicle is used; the other tuple fields are
			// ignored.
			await VehiclesFound(new int[] { vehicle.idContact });
		}

		protected async Task VehiclesFound(int[] idContactList)
		{
			// Details of the previous selection are cleared before reloading, so panels never show
			// a vehicle missing from the new list.
			PartnerVehicleEdit = null;
			VehicleWheelStoreCollection = null;
			ViewModel.CurrentPartnerVehicleInfo = null;

			await ViewModel.LoadModelAsync(idContactList);
		}

		protected async Task OpenPartnerVehicleEdit(PartnerVehicleInfo? partnerVehicleInfo)
		{
			ViewModel.CurrentPartnerVehicleInfo = partnerVehicleInfo;
			PartnerVehicleEdit = await partnerVehicleInfo.EnsurePartnerLoadedAsync();
			VehicleWheelStoreCollection = await partnerVehicleInfo.EnsureVehicleWheelStoreCollectionLoaded();
			// Partner is re-read after the edit command so the panel shows what the command left
			// on the current item.
			await ViewModel.OpenPartnerVehicleEditCommand.ExecuteAsync(null);
			PartnerVehicleEdit = ViewModel.CurrentPartnerVehicleInfo.Partner;
		}
	}
}
