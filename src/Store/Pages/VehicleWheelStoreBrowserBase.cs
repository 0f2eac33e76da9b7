/*
 * Provides the code-behind for a vehicle wheel store browser form, initializing its view model
 * before base component initialization, and supplies a binder that exposes the browser's tread
 * depth filter as a nullable int.
 */
using System;
using System.Threading.Tasks;
using AvalancheX;
using AvalancheX.Extensions;
using AvalancheX.WasmClient.Components;
using VECTONX.ViewModels.GPD.Store;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Store.Pages {
    public class VehicleWheelStoreBrowserBase : FormBase<VehicleWheelStoreBrowserViewModel> {
        protected override async Task OnInitializedAsync() {
            // This is awaited first, so view model initialization completes before base
            // initialization starts.
            await ViewModel.InitializeAsync(new ParameterMap(0));
            await base.OnInitializedAsync();
        }
        protected sealed class VehicleWheelStoreBrowserBinder : BinderBase<VECTONX.Library.Store.VehicleWheelStoreBrowser> {
            public VehicleWheelStoreBrowserBinder(VECTONX.Library.Store.VehicleWheelStoreBrowser source) : base(source) {}
            /// <summary>
            /// Reads convert with ToNullable and writes convert back with ToValue.
            /// </summary>
            public int? TreadDepthLessThen {
                get { return Source.TreadDepthLessThen.ToNullable(); }
                set { Source.TreadDepthLessThen = value.ToValue(); }
            }
        }
    }
}
