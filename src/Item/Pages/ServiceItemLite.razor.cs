using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using VECTONX.ViewModels.BELSADEX.Item;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Item.Pages;

/// <summary>
/// Sign-in is required before the router renders this page.
/// </summary>
[Authorize]
[Route("/item/serviceitemlite")]
public partial class ServiceItemLite : ServiceItemLiteBase
{
}
