/*
 * Adds to the WorkPlan page a lookup that turns a DialEntry into the scheduler appointment label
 * stored under the same ID, handing the search to DataStorage.
 */
using AvalancheX.Client.Components;
using AvalancheX.Data;
using AvalancheX.Extensions;
using AvalancheX.Tools;
using AvalancheX.WasmClient.Components;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using BRATEREX.WebClient.Views.BELSADEX.Areas.Doc.Components;
using BRATEREX.WebClient.Views.BELSADEX.Data;
using VECTONX.Library.Contact;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Pages
{
	public partial class WorkPlan : WorkPlanBase
	{
		/// <summary>
		/// Only the entry's ID is passed on, so no other DialEntry field affects which label comes
		/// back.
		/// </summary>
		DxSchedulerAppointmentLabelItem GetAppointmentLabelById(AvalancheX.Tools.DialEntry i) => DataStorage.GetLabelItemById(i.ID);
	}
}
