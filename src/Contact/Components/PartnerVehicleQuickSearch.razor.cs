/*
 * Renders a partner-vehicle quick-search form bound to ViewModel.Model. It uses a grid with an
 * optional title row and a row holding a text box plus an optional standalone search button. Typed
 * text is upper-cased into SearchedText on every keystroke. ViewModel.SearchCommand runs from
 * three routes: a valid form submit, the magnifier button inside the text box, or the standalone
 * button. Exactly one of the last two is visible, depending on ShowStandaloneSearchButton.
 * Enabled, ShowTitle, AllowRemoveContact and the Buttons fragment are inherited members that steer
 * what is editable and shown.
 */
using AvalancheX.Client;
using AvalancheX.WasmClient;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.ComponentModel;
using BRATEREX;
using BRATEREX.WebClient.Views.BELSADEX;
using BRATEREX.WebClient.Views.BELSADEX.Properties;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Components
{
	[Authorize]
	public class PartnerVehicleQuickSearch : PartnerVehicleQuickSearchBase
	{
		/// <summary>
		/// The integer sequence numbers let Blazor's diffing match frames between renders, so when
		/// markup is added or removed here they must stay unique within this method.
		/// </summary>
		protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
		{
		// Until both ViewModel and its Model exist, this renders nothing at all, not even an empty
		// form.
		if(ViewModel?.Model!=null) {
			__builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.EditForm>(0);
			__builder.AddComponentParameter(1, "Model",
				ViewModel.Model
			);
			// Submitting the form, for example with Enter in the text box, searches only after
			// EditForm validation passes. The button Click handlers below call the command
			// directly instead.
			__builder.AddComponentParameter(2, "OnValidSubmit", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this,
				() => ViewModel.SearchCommand.ExecuteAsync(null)
			));
			__builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder2) => {
				__builder2.OpenComponent<DevExpress.Blazor.DxGridLayout>(4);
				// The first column has no width set. The second is sized to its content, which is
				// the standalone search button in row 1.
				__builder2.AddAttribute(5, "Columns", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
					__builder3.OpenComponent<DevExpress.Blazor.DxGridLayoutColumn>(6);
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(7, "\r\n\t\t\t\t");
					__builder3.OpenComponent<DevExpress.Blazor.DxGridLayoutColumn>(8);
					__builder3.AddComponentParameter(9, "Width", "auto");
					__builder3.CloseComponent();
				}
				));
				__builder2.AddAttribute(10, "Rows", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
					__builder3.OpenComponent<DevExpress.Blazor.DxGridLayoutRow>(11);
					__builder3.AddComponentParameter(12, "Height", "auto");
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(13, "\r\n\t\t\t\t");
					__builder3.OpenComponent<DevExpress.Blazor.DxGridLayoutRow>(14);
					__builder3.AddComponentParameter(15, "Height", "auto");
					__builder3.CloseComponent();
				}
				));
				__builder2.AddAttribute(16, "Items", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
					// The title spans both columns of row 0 and is hidden when ShowTitle is false.
					__builder3.OpenComponent<DevExpress.Blazor.DxGridLayoutItem>(17);
					__builder3.AddComponentParameter(18, "Column", 0);
					__builder3.AddComponentParameter(19, "ColumnSpan", 2);
					__builder3.AddComponentParameter(20, "Row", 0);
					__builder3.AddComponentParameter(21, "Visible",
						ShowTitle
					);
					__builder3.AddAttribute(22, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						__builder4.OpenElement(23, "label");
						__builder4.AddContent(24,
							Resources.PartnerVehicleQuickSearch_Title
						);
						__builder4.CloseElement();
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(25, "\r\n\t\t\t\t");
					__builder3.OpenComponent<DevExpress.Blazor.DxGridLayoutItem>(26);
					__builder3.AddComponentParameter(27, "Column", 0);
					__builder3.AddComponentParameter(28, "Row", 1);
					__builder3.AddAttribute(29, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						__builder4.OpenComponent<DevExpress.Blazor.DxTextBox>(30);
						__builder4.AddComponentParameter(31, "Text",
							ViewModel.Model.SearchedText
						);
						// A null value becomes an empty string before upper-casing, so "ab12" is
						// stored as "AB12" and SearchedText is never set to null here.
						__builder4.AddComponentParameter(32, "TextChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this,
							s => ViewModel.Model.SearchedText = (s ?? string.Empty).ToUpper()
						));
						// The expression ties this editor to SearchedText in the form's
						// EditContext, so validation for that field applies to this box.
						__builder4.AddComponentParameter(33, "TextExpression", (System.Linq.Expressions.Expression<System.Func<string>>)(
							() => ViewModel.Model.SearchedText
						));
						// OnInput pushes each keystroke through TextChanged instead of waiting for
						// the box to lose focus.
						__builder4.AddComponentParameter(34, "BindValueMode", BindValueMode.OnInput);
						__builder4.AddComponentParameter(35, "CssClass", "spz-edit-box");
						// When the component is disabled, the text stays visible but cannot be
						// edited.
						__builder4.AddComponentParameter(36, "ReadOnly",
							Enabled.Equals(false)
						);
						__builder4.AddComponentParameter(37, "ShowValidationIcon", false);
						__builder4.AddAttribute(38, "Buttons", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
							__builder5.OpenComponent<DevExpress.Blazor.DxEditorButton>(39);
							__builder5.AddComponentParameter(40, "IconCssClass", "fa-solid fa-magnifying-glass fa-fw");
							// CanExecute is read only at render time, so the button's enabled
							// state changes only when the component re-renders.
							__builder5.AddComponentParameter(41, "Enabled", Enabled
								&& ViewModel.SearchCommand.CanExecute(null)
							);
							// This inline button shows only when the standalone button is hidden,
							// which avoids two search buttons at once.
							__builder5.AddComponentParameter(42, "Visible",
								ShowStandaloneSearchButton.Equals(false)
							);
							__builder5.AddComponentParameter(43, "Click", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this,
								() => ViewModel.SearchCommand.ExecuteAsync(null)
							));
							__builder5.CloseComponent();
							__builder5.AddMarkupContent(44, "\r\n\t\t\t\t\t\t\t\t");
							__builder5.OpenComponent<DevExpress.Blazor.DxEditorButton>(45);
							__builder5.AddComponentParameter(46, "IconCssClass", "fa-solid fa-trash fa-fw");
							__builder5.AddComponentParameter(47, "Enabled", Enabled
								&& ViewModel.RemoveContactCommand.CanExecute(null)
							);
							__builder5.AddComponentParameter(48, "Visible",
								AllowRemoveContact
							);
							// Removal calls the synchronous Execute and returns nothing for the
							// callback to await, unlike the search calls.
							__builder5.AddComponentParameter(49, "Click", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this,
								() => ViewModel.RemoveContactCommand.Execute(null)
							));
							__builder5.CloseComponent();
							__builder5.AddMarkupContent(50, "\r\n\t\t\t\t\t\t\t\t");
							// Any extra buttons supplied through Buttons are placed after the
							// built-in search and remove buttons.
							__builder5.AddContent(51,
								Buttons
							);
						}
						));
						__builder4.CloseComponent();
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(52, "\r\n\t\t\t\t");
					// The standalone button sits beside the text box in column 1 of row 1.
					__builder3.OpenComponent<DevExpress.Blazor.DxGridLayoutItem>(53);
					__builder3.AddComponentParameter(54, "Column", 1);
					__builder3.AddComponentParameter(55, "Row", 1);
					__builder3.AddComponentParameter(56, "Visible",
						ShowStandaloneSearchButton
					);
					__builder3.AddAttribute(57, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
						// The command is read once per template render, so the button's text,
						// enabled state and click all refer to the same command instance.
						var cmd = ViewModel.SearchCommand;
						__builder4.OpenComponent<AvalancheX.WasmClient.Components.CommandContainer>(58);
						__builder4.AddComponentParameter(59, "Command",
							cmd
						);
						__builder4.AddAttribute(60, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
							__builder5.OpenComponent<DevExpress.Blazor.DxButton>(61);
							__builder5.AddComponentParameter(62, "IconCssClass", "fa-solid fa-magnifying-glass me-2");
							__builder5.AddComponentParameter(63, "CssClass", "h-100 ms-2");
							// The button runs the search through its own Click handler only; submitting
							// the form as well would run it a second time through OnValidSubmit.
							__builder5.AddComponentParameter(64, "SubmitFormOnClick", false);
							__builder5.AddComponentParameter(65, "Text",
								cmd.Name
							);
							// Like the inline search, the standalone button is clickable only when the
							// component is enabled and the command can run.
							__builder5.AddComponentParameter(66, "Enabled", Enabled &&
								cmd.CanExecute(null).Equals(true)
							);
							__builder5.AddComponentParameter(67, "Click", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this,
								() => cmd.ExecuteAsync(null)
							));
							__builder5.CloseComponent();
						}
						));
						__builder4.CloseComponent();
					}
					));
					__builder3.CloseComponent();
				}
				));
				__builder2.CloseComponent();
			}
			));
			__builder.CloseComponent();
		}
		}
	}
}
