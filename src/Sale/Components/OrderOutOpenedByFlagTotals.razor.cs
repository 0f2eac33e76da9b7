using Microsoft.AspNetCore.Authorization;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components;

/// <summary>
/// Only authorized users can render this tile; all behavior comes from the base.
/// </summary>
[Authorize()]
public partial class OrderOutOpenedByFlagTotals : OrderOutOpenedByFlagTotalsBase
{
}
