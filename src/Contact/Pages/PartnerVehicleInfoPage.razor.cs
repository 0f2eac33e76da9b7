namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Pages
{
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.JSInterop;
    using Microsoft.AspNetCore.Authorization;
    using DevExpress.Blazor;
    using VECTONX.Library;
    using AvalancheX.WasmClient.Components;
    using VECTONX.Library.Store;
    using VECTONX.Library.Contact;
    using VECTONX.Library.BELSADEX.Contact;
    using BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Components;
    using BRATEREX.WebClient.Views.BELSADEX.Areas.Store.Components;

    [Authorize]
    public partial class PartnerVehicleInfoPage : PartnerVehicleInfoPageBase
    {
    }
}
