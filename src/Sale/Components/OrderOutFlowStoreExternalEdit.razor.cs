using AvalancheX.WasmClient;
using DevExpress.Blazor;
using DevExpress.Blazor.Reporting;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using VECTONX.ViewModels;
using VECTONX.ViewModels.BELSADEX.Sale;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components;

[Authorize]
public partial class OrderOutFlowStoreExternalEdit : OrderOutFlowStoreExternalEditBase
{
}
