/*
 * Renders a one-field document search: a text box inside an EditForm whose model is
 * ViewModel.Model. Both a valid form submit and the magnifier button call
 * SearchCommand.ExecuteAsync(null). The text is written to the model's SearchedText on every
 * input. After each input this component re-renders, so the button's enabled state follows
 * SearchCommand.CanExecute. An optional title row and an optional leading icon are shown according
 * to ShowTitle and ShowIcon.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using VECTONX.ViewModels.BELSADEX.Doc;
using AvalancheX;
using AvalancheX.WasmClient.Components;
using AvalancheX.Client;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components.Forms;


namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Doc.Components
{
	[Authorize]
	public class DocQuickSearch : DocQuickSearchBase
	{
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			var vm = ViewModel;
			var model = vm?.Model;
			// Renders nothing until both the view model and its model exist, so EditForm never
			// receives a null Model.
			if(vm == null || model == null)
				return;

			builder.OpenComponent<EditForm>(0);
			builder.AddComponentParameter(1, "Model", model);
			// Submitting the form and clicking the search button take the same path, and both pass
			// null as the command parameter.
			builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => vm.SearchCommand.ExecuteAsync(null)));
			builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => layout =>
			{
				layout.OpenComponent<DxGridLayout>(4);
				// A single column with two auto-height rows: the title goes in row 0, the search
				// box in row 1.
				layout.AddAttribute(5, "Columns", (RenderFragment)(columns =>
				{
					columns.OpenComponent<DxGridLayoutColumn>(6);
					columns.CloseComponent();
				}));
				layout.AddAttribute(7, "Rows", (RenderFragment)(rows =>
				{
					rows.OpenComponent<DxGridLayoutRow>(8);
					rows.AddComponentParameter(9, "Height", "auto");
					rows.CloseComponent();
					rows.OpenComponent<DxGridLayoutRow>(11);
					rows.AddComponentParameter(12, "Height", "auto");
					rows.CloseComponent();
				}));
				layout.AddAttribute(13, "Items", (RenderFragment)(items =>
				{
					items.OpenComponent<DxGridLayoutItem>(14);
					items.AddComponentParameter(15, "Column", 0);
					items.AddComponentParameter(16, "Row", 0);
					// The title item stays in the grid but is hidden when ShowTitle is false.
					items.AddComponentParameter(17, "Visible", ShowTitle);
					items.AddAttribute(18, "Template", (RenderFragment)(title =>
					{
						title.OpenElement(19, "label");
						title.AddContent(20, Properties.Resources.DocQuickSearchTitle);
						title.CloseElement();
					}));
					items.CloseComponent();

					items.OpenComponent<DxGridLayoutItem>(22);
					items.AddComponentParameter(23, "Column", 0);
					items.AddComponentParameter(24, "Row", 1);
					items.AddAttribute(25, "Template", (RenderFragment)(search =>
					{
						search.OpenComponent<DxTextBox>(26);
						// OnInput updates SearchedText on each keystroke rather than on blur,
						// which lets the search button's state change while the user types.
						search.AddComponentParameter(27, "BindValueMode", BindValueMode.OnInput);
						search.AddComponentParameter(28, "ShowValidationIcon", (bool?)false);
						search.AddComponentParameter(29, "Text", ViewModel.Model.SearchedText);
						// An EventCallback with this component as receiver re-renders it after the
						// assignment, so CanExecute is checked again on the next render.
						search.AddComponentParameter(30, "TextChanged", EventCallback.Factory.Create<string>(this, value => ViewModel.Model.SearchedText = value));
						search.AddComponentParameter(31, "TextExpression", (System.Linq.Expressions.Expression<System.Func<string>>)(() => ViewModel.Model.SearchedText));
						search.AddAttribute(32, "Buttons", (RenderFragment)(buttons =>
						{
							buttons.OpenComponent<DxEditorButton>(33);
							// Icon-only decoration on the left; it has no Click handler.
							buttons.AddComponentParameter(34, "IconCssClass", "fa-solid fa-file-invoice fa-fw");
							buttons.AddComponentParameter(35, "Position", EditorButtonPosition.Left);
							buttons.AddComponentParameter(36, "Visible", ShowIcon);
							buttons.CloseComponent();

							buttons.OpenComponent<DxEditorButton>(38);
							buttons.AddComponentParameter(39, "IconCssClass", "fa-solid fa-magnifying-glass fa-fw");
							// Evaluated at render time; only a true result from CanExecute enables
							// the button.
							buttons.AddComponentParameter(40, "Enabled", vm.SearchCommand.CanExecute(null) == true);
							buttons.AddComponentParameter(41, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => vm.SearchCommand.ExecuteAsync(null)));
							buttons.CloseComponent();
						}));
						search.CloseComponent();
					}));
					items.CloseComponent();
				}));
				layout.CloseComponent();
			}));
			builder.CloseComponent();
		}
	}
}
