using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using VECTONX.Library.Contact;
using VECTONX.ViewModels.BELSADEX.Sale;
using Resources = BRATEREX.WebClient.Views.BELSADEX.Properties.Resources;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components
{
    [Authorize]
    public partial class OrderOutFlowOpenedByWebShopTotals : OrderOutFlowOpenedByWebShopTotalsBase
    {
    }
}
