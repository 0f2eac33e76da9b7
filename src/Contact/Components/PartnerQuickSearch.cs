/*
 * Renders a quick-search form for the view model's Model when both exist, and nothing otherwise.
 * The form is a one-column grid layout with an optional title row above a text box bound to
 * Model.SearchedText. A valid form submit or the search button runs SearchCommand. A second button
 * runs RemoveContactCommand, and any Buttons fragment from the parent is added after both.
 */
using System;
using System.Linq.Expressions;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using BRATEREX.WebClient.Views.BELSADEX.Properties;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Components
{
	[Authorize]
	public class PartnerQuickSearch : PartnerQuickSearchBase
	{
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// With no view model or no model, nothing is rendered, so the bindings below can use
			// ViewModel.Model without further null checks.
			if (ViewModel?.Model != null)
			{
				// Sequence numbers are fixed literals so Blazor's diffing can match each frame
				// across renders, and any new frame needs its own unused number.
				builder.OpenComponent<EditForm>(0);
				builder.AddComponentParameter(1, "Model", ViewModel.Model);
				// Pressing Enter in the text box submits the form, and the search command runs
				// only if validation passes.
				builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => ViewModel.SearchCommand.ExecuteAsync()));
				builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
				{
					formBuilder.OpenComponent<DxGridLayout>(4);
					formBuilder.AddAttribute(5, "Columns", (RenderFragment)(columnsBuilder =>
					{
						columnsBuilder.OpenComponent<DxGridLayoutColumn>(6);
						columnsBuilder.CloseComponent();
					}));
					formBuilder.AddAttribute(7, "Rows", (RenderFragment)(rowsBuilder =>
					{
						rowsBuilder.OpenComponent<DxGridLayoutRow>(8);
						// Both rows size to their content.
						rowsBuilder.AddComponentParameter(9, "Height", "auto");
						rowsBuilder.CloseComponent();
						rowsBuilder.OpenComponent<DxGridLayoutRow>(11);
						rowsBuilder.AddComponentParameter(12, "Height", "auto");
						rowsBuilder.CloseComponent();
					}));
					formBuilder.AddAttribute(13, "Items", (RenderFragment)(itemsBuilder =>
					{
						itemsBuilder.OpenComponent<DxGridLayoutItem>(14);
						itemsBuilder.AddComponentParameter(15, "Column", 0);
						itemsBuilder.AddComponentParameter(16, "ColumnSpan", 2);
						itemsBuilder.AddComponentParameter(17, "Row", 0);
						// The title occupies row 0 and is hidden when ShowTitle is false, while
						// the text box item stays in row 1 either way.
						itemsBuilder.AddComponentParameter(18, "Visible", ShowTitle);
						itemsBuilder.AddAttribute(19, "Template", (RenderFragment)(titleBuilder =>
						{
							titleBuilder.OpenElement(20, "label");
							titleBuilder.AddContent(21, Resources.PartnerQuickSearch_Title);
							titleBuilder.CloseElement();
						}));
						itemsBuilder.CloseComponent();

						itemsBuilder.OpenComponent<DxGridLayoutItem>(23);
						itemsBuilder.AddComponentParameter(24, "Column", 0);
						itemsBuilder.AddComponentParameter(25, "Row", 1);
						itemsBuilder.AddAttribute(26, "Template", (RenderFragment)(searchBuilder =>
						{
							searchBuilder.OpenComponent<DxTextBox>(27);
							// OnInput writes each keystroke into SearchedText through TextChanged,
							// so the model holds the typed text before any submit or button click.
							searchBuilder.AddComponentParameter(28, "BindValueMode", BindValueMode.OnInput);
							// When Enabled is false the box becomes read-only rather than
							// disabled, and the Enabled checks below also disable both buttons.
							searchBuilder.AddComponentParameter(29, "ReadOnly", Enabled.Equals(false));
							searchBuilder.AddComponentParameter(30, "ShowValidationIcon", (bool?)false);
							searchBuilder.AddComponentParameter(31, "Text", ViewModel.Model.SearchedText);
							searchBuilder.AddComponentParameter(32, "TextChanged", EventCallback.Factory.Create<string>(this, value => ViewModel.Model.SearchedText = value));
							// The expression identifies the bound field to the EditContext for
							// validation, even though the validation icon is switched off above.
							searchBuilder.AddComponentParameter(33, "TextExpression", (Expression<Func<string>>)(() => ViewModel.Model.SearchedText));
							searchBuilder.AddAttribute(34, "Buttons", (RenderFragment)(buttonsBuilder =>
							{
								buttonsBuilder.OpenComponent<DxEditorButton>(35);
								buttonsBuilder.AddComponentParameter(36, "IconCssClass", "fa-solid fa-magnifying-glass fa-fw");
								// CanExecute is read at render time, so the button's state changes
								// only when the component re-renders.
								buttonsBuilder.AddComponentParameter(37, "Enabled", Enabled && ViewModel.SearchCommand.CanExecute());
								buttonsBuilder.AddComponentParameter(38, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => ViewModel.SearchCommand.ExecuteAsync()));
								buttonsBuilder.CloseComponent();

								buttonsBuilder.OpenComponent<DxEditorButton>(40);
								buttonsBuilder.AddComponentParameter(41, "IconCssClass", "fa-solid fa-trash fa-fw");
								buttonsBuilder.AddComponentParameter(42, "Enabled", Enabled && ViewModel.RemoveContactCommand.CanExecute());
								buttonsBuilder.AddComponentParameter(43, "Visible", AllowRemoveContact);
								// Unlike search, remove runs synchronously, and the button is
								// shown only when AllowRemoveContact is true.
								buttonsBuilder.AddComponentParameter(44, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => ViewModel.RemoveContactCommand.Execute()));
								buttonsBuilder.CloseComponent();

								// Extra buttons passed in by the parent come after the built-in
								// ones.
								buttonsBuilder.AddContent(46, Buttons);
							}));
							searchBuilder.CloseComponent();
						}));
						itemsBuilder.CloseComponent();
					}));
					formBuilder.CloseComponent();
				}));
				builder.CloseComponent();
			}
		}
	}
}
