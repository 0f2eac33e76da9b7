/*
 * Defines the form that receives an order and one of its lines as parameters. It hides the form's
 * cancel button during initialization, so only the remaining buttons appear.
 */
using AvalancheX.WasmClient.Components;
using Microsoft.AspNetCore.Components;
using VECTONX.Library.BELSADEX.Sale;
using AvalancheX.WasmClient.Components.Forms;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components;

public partial class OrderOutFlowItemDescrAltBase :
        FormBase {
    //    #region Properties

    [Parameter]
    public OrderOut OrderOut { get; set; }

    [Parameter]
    public VECTONX.Library.Sale.OrderOutFlow OrderOutFlow { get; set; }

    //    #endregion

    //    #region Methods

    //        #region Events (Blazor lifecycle events)

    protected override void OnInitialized() {
        // The flag is set before the base initialization runs, so the base sees the cancel button
        // as hidden from the start.
        IsCancelButtonVisible = false;
        base.OnInitialized();
    }

    //        #endregion

    //    #endregion
}

[Authorize]
public partial class OrderOutFlowItemDescrAlt: OrderOutFlowItemDescrAltBase
{
}
