using AvalancheX.WasmClient;
using AvalancheX.WasmClient.ApplicationComponents.Authentication;
using AvalancheX.WasmClient.Components.Browser;
using AvalancheX.WasmClient.Components.Core;
using AvalancheX.WasmClient.ViewModels;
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
