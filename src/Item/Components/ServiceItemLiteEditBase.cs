/*
 * When parameters are set, this hides the cancel button and initializes the view model with the
 * ServiceItemLite parameter, then runs the base handler.
 */
using System.Threading.Tasks;
using AvalancheX;
using AvalancheX.WasmClient.Components;
using Microsoft.AspNetCore.Components;
using VECTONX.ViewModels.BELSADEX.Item;
using VECTONX.Library.BELSADEX.Item;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Item.Components
{
    public class ServiceItemLiteEditBase : FormBase<ServiceItemLiteEditViewModel>
    {
        [Parameter]
        public ServiceItemLite ServiceItemLite { get; set; }

        protected override async Task OnParametersSetAsync()
        {
            // The key is built with nameof, so it always matches the property name.
            var parameters = new ParameterMap
            {
                {nameof(this.ServiceItemLite), this.ServiceItemLite},
            };

            this.IsCancelButtonVisible = false;
            await this.ViewModel.InitializeAsync(parameters);
            // The base handler runs only after InitializeAsync has finished.
            await base.OnParametersSetAsync();
        }
    }
}
