using AvalancheX.Business;
using AvalancheX.Client;
using AvalancheX.Extensions;
using AvalancheX.Tools;
using AvalancheX.WasmClient.Components;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using BRATEREX.WebClient.Views.BELSADEX.Data;
using VECTONX.Library.Core;
using VECTONX.Library.BELSADEX.Item;
using VECTONX.ViewModels.BELSADEX.Item;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Item.Components;

[Authorize]
public partial class ServiceItemLiteEdit : ServiceItemLiteEditBase
{
}
