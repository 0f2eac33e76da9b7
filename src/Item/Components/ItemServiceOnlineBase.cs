/*
 * Form component base that receives one shared edit view model and a list of lite service items as
 * parameters. It also holds a nested binder that exposes four price fields of one item as nullable
 * decimals. Getters convert stored values with ToNullable, and setters write back through ToValue.
 */
using AvalancheX;
using AvalancheX.Client;
using AvalancheX.Extensions;
using AvalancheX.WasmClient.Components;
using VECTONX.Library.BELSADEX.Item;
using VECTONX.ViewModels.BELSADEX.Item;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Item.Components
{
    public class ItemServiceOnlineBase : FormBase
    {
        [Microsoft.AspNetCore.Components.Parameter]
        public ServiceItemLiteEditViewModel ViewModel { get; set; }

        /// <summary>The items shown, each edited through the view model.</summary>
        [Microsoft.AspNetCore.Components.Parameter]
        public IEnumerable<ServiceItemLite> ServiceItemLiteList { get; set; }

        /// <summary>
        /// The item argument is ignored, so every item gets the same ViewModel instance that was
        /// passed in as a parameter.
        /// </summary>
        protected ServiceItemLiteEditViewModel GetEditViewModel(ServiceItemLite item) => ViewModel;

        /// <summary>
        /// Each property reads from and assigns into the matching property of Source, so edits made
        /// through the binder land on the wrapped item.
        /// </summary>
        public sealed class ServiceItemLiteBinder : BinderBase<ServiceItemLite>
        {
            public ServiceItemLiteBinder(ServiceItemLite source) : base(source) { }

            public decimal? ListPrice
            {
                get => this.Source.ListPrice.ToNullable();
                set => this.Source.ListPrice = value.ToValue();
            }

            public decimal? ListPriceInclVAT
            {
                get => this.Source.ListPriceInclVAT.ToNullable();
                set => this.Source.ListPriceInclVAT = value.ToValue();
            }

            public decimal? PC
            {
                get => this.Source.PC.ToNullable();
                set => this.Source.PC = value.ToValue();
            }

            public decimal? PCInclVAT
            {
                get => this.Source.PCInclVAT.ToNullable();
                set => this.Source.PCInclVAT = value.ToValue();
            }
        }
    }
}
