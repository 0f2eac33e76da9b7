using DevExpress.Blazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using VECTONX.Library.BELSADEX.Sale;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components
{
    [Authorize]
    public partial class OrderOutFlowOpenedByWebShop : OrderOutFlowOpenedByWebShopBase
    {
    }
}
