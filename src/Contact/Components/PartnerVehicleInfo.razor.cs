/*
 * Code-behind for a Blazor component that inherits its behaviour from PartnerVehicleInfoBase and
 * declares only an empty constructor.
 */
using AvalancheX.Client;
using AvalancheX.WasmClient.Components;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using VECTONX.Library.Contact;
using VECTONX.Library.GPD.Contact;
using VECTONX.ViewModels.GPD.Contact;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Components
{
	public partial class PartnerVehicleInfo : PartnerVehicleInfoBase
	{
		/// <summary>
		/// Blazor creates components through a public parameterless constructor.
		/// </summary>
		public PartnerVehicleInfo()
		{
		}
	}
}
