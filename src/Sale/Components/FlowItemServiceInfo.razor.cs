/*
 * Renders a browsable picker of service items, one tree level at a time, inside a fixed 800×600
 * panel. The header shows an up button and the parent's path when below the root, plus a filter
 * box bound to the view model's FilterText. The list shows the view model's current level. Group
 * items descend a level when clicked. Leaf items show name, code, prices with currency symbol,
 * unit and an amount editor bound directly to the item. Nothing is rendered until both the view
 * model and its model exist.
 */
using AvalancheX.Extensions;
using AvalancheX.WasmClient.Components.Forms;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Linq.Expressions;
using BRATEREX.WebClient.Views.BELSADEX.Properties;
using VECTONX.Library.GPD.Sale;
using VECTONX.ViewModels.GPD.Sale;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components
{
    [Authorize]
    public class FlowItemServiceInfo : FlowItemServiceInfoBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            FlowItemServiceInfoViewModel vm = ViewModel;
            FlowItemServiceInfoCollection items = vm?.Model;
            // This holds the id of the parent whose heading row was emitted last. The start value
            // int.MinValue makes sure the first item gets a heading when headings are needed.
            int lastParentId = int.MinValue;

            if (vm == null || items == null)
                return;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column");
            builder.AddAttribute(2, "style", "width: 800px; height: 600px;");

            // header: parent path and filter
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-flex");

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "flex-grow-1");
            // The up button and path appear only when a parent level is set. At the root the left
            // side of the header stays empty.
            if (vm.ParentFlowItemServiceInfo != null)
            {
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "mb-3");
                builder.OpenComponent<DxButton>(9);
                builder.AddComponentParameter(10, "CssClass", "me-2");
                builder.AddComponentParameter(11, "IconCssClass", "fa-solid fa-arrow-up fa-fw");
                // The command is run with no parameter, because it moves relative to the view
                // model's current level.
                builder.AddComponentParameter(12, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => vm.MoveToParentLevelCommand.Execute(null)));
                builder.CloseComponent();
                builder.AddMarkupContent(13, " ");
                builder.OpenElement(14, "strong");
                builder.AddAttribute(15, "class", "align-middle");
                builder.AddContent(16, GetTreePath(vm.ParentFlowItemServiceInfo));
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(18, "div");
            builder.OpenComponent<DxTextBox>(19);
            // OnInput pushes each keystroke into FilterText rather than waiting for the box to
            // lose focus.
            builder.AddComponentParameter(20, "BindValueMode", BindValueMode.OnInput);
            builder.AddComponentParameter(21, "Text", vm.FilterText);
            builder.AddComponentParameter(22, "TextChanged", EventCallback.Factory.Create<string>(this, value => vm.FilterText = value));
            builder.AddComponentParameter(23, "TextExpression", (Expression<Func<string>>)(() => vm.FilterText));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            // list of items on the current level
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "overflow-auto");
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "list-group list-group-flush");

            foreach (var item in vm.LevelFlowItemServiceInfoCollection)
            {
                // When the current level holds items from more than one parent, a heading with the
                // parent's full path is inserted each time IDParent changes. For example, parents
                // 5, 5, 7 give headings before the first and the third item. Items of one parent
                // therefore need to be adjacent, or the same heading repeats.
                if (vm.HasDifferentLevelParents && lastParentId != item.IDParent)
                {
                    // GetItem must return a parent here, because its ID and path are read without
                    // a null check.
                    var parent = vm.Model.GetItem(item.IDParent);
                    lastParentId = parent.ID;
                    builder.OpenElement(29, "a");
                    builder.AddAttribute(30, "class", "list-group-item list-group-item-highlight");
                    builder.AddContent(31, GetTreePath(parent));
                    builder.CloseElement();
                }

                if (item.IsGroupItem)
                {
                    builder.OpenElement(32, "a");
                    builder.AddAttribute(33, "class", "list-group-item list-group-item-action");
                    // Clicking a group row passes that item to the child-level command, which
                    // moves the list one level down.
                    builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => vm.MoveToChildLevelCommand.Execute(item)));
                    builder.AddContent(35, item.ItemName);
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(36, "a");
                    builder.AddAttribute(37, "class", "d-flex align-items-center list-group-item");

                    builder.OpenElement(38, "div");
                    builder.AddAttribute(39, "class", "flex-grow-1 me-2");
                    builder.AddContent(40, item.ItemName);
                    builder.AddMarkupContent(41, "<br>");
                    builder.AddContent(42, item.ItemCode);
                    builder.CloseElement();

                    builder.OpenElement(44, "div");
                    builder.AddAttribute(45, "class", "flex-shrink-0 text-end me-2");
                    // The price without VAT is shown with two decimals, followed by the currency
                    // symbol that the view model returns for the item's currency.
                    builder.AddContent(46, item.PriceUnit.ToSafeString("N2"));
                    builder.AddMarkupContent(47, " ");
                    builder.AddContent(48, vm.GetCurrencySymbol(item.IDCurrency));
                    builder.CloseElement();

                    builder.OpenElement(50, "div");
                    builder.AddAttribute(51, "class", "flex-shrink-0 text-end me-2");
                    builder.AddContent(52, item.PriceUnitInclVAT.ToSafeString("N2"));
                    builder.AddMarkupContent(53, " ");
                    builder.AddContent(54, vm.GetCurrencySymbol(item.IDCurrency));
                    builder.AddMarkupContent(55, " ");
                    // The VAT-inclusive price gets a localized suffix so that it can be told apart
                    // from the price before it.
                    builder.AddContent(56, Resources.FlowItemServiceInfo_PriceUnitInclVAT);
                    builder.CloseElement();

                    builder.OpenElement(58, "div");
                    builder.AddAttribute(59, "style", "width: 50px;");
                    builder.AddContent(60, vm.GetUnitName(item.IDUnit));
                    builder.CloseElement();

                    builder.OpenElement(62, "div");
                    builder.AddAttribute(63, "style", "width: 150px;");
                    // Each leaf gets its own EditForm with the item as model. The
                    // NotifyDataErrorInfoValidator inside it then reports that item's errors next
                    // to its amount editor.
                    builder.OpenComponent<EditForm>(64);
                    builder.AddComponentParameter(65, "Model", item);
                    builder.AddAttribute(66, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                    {
                        form.OpenComponent<NotifyDataErrorInfoValidator>(67);
                        form.CloseComponent();

                        form.OpenComponent<DxSpinEdit<decimal>>(69);
                        form.AddComponentParameter(70, "DisplayFormat", "N2");
                        form.AddComponentParameter(71, "MinValue", decimal.Zero);
                        form.AddComponentParameter(72, "Value", item.Amount);
                        // ValueChanged writes the new amount straight into the list item, which is
                        // also the object later taken as the selection.
                        form.AddComponentParameter(73, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => item.Amount = value));
                        form.AddComponentParameter(74, "ValueExpression", (Expression<Func<decimal>>)(() => item.Amount));
                        form.AddComponentParameter(75, "Buttons", (RenderFragment)(buttons =>
                        {
                            buttons.OpenComponent<DxEditorButton>(76);
                            buttons.AddComponentParameter(77, "Text", "1");
                            buttons.AddComponentParameter(78, "CssClass", "editor-button-primary");
                            buttons.AddComponentParameter(79, "style", "width: 2rem;");
                            // The two quick buttons set the amount to exactly 1 or 4 and bypass
                            // typing.
                            buttons.AddComponentParameter(80, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => item.Amount = 1m));
                            buttons.CloseComponent();

                            buttons.OpenComponent<DxEditorButton>(82);
                            buttons.AddComponentParameter(83, "Text", "4");
                            buttons.AddComponentParameter(84, "CssClass", "editor-button-primary");
                            buttons.AddComponentParameter(85, "style", "width: 2rem;");
                            buttons.AddComponentParameter(86, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => item.Amount = 4m));
                            buttons.CloseComponent();
                        }));
                        form.CloseComponent();
                    }));
                    builder.CloseComponent();
                    builder.CloseElement();

                    builder.CloseElement();
                }
            }

            // These close, in order, the list group, the scrolling container and the outer panel
            // opened at the start.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
