/*
 * Edits one contact person's personal and identity fields in a two-group form layout.
 * ContactPersonBase initializes the view model once, then on every parameter update copies the
 * ContactPerson parameter into ViewModel.Model. ContactPerson renders from that model, falling
 * back to ContactPerson.Empty() when it is null. Most fields bind by property name through the
 * layout's Data object. The three birth-date parts are edited as nullable ints through
 * ContactPersonBinder, which converts them to and from the model's own property types. Each
 * field's read-only state comes from the model's CanWriteProperty answer for that property.
 */
using System.Linq.Expressions;
using System.Threading.Tasks;
using AvalancheX;
using AvalancheX.Extensions;
using AvalancheX.WasmClient.Components;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using VECTONX.Library.Core;
using VECTONX.ViewModels.BELSADEX.Core;
using Microsoft.AspNetCore.Authorization;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Core.Components
{
	/// <summary>
	/// Holds the component's lifecycle wiring and the birth-date binder; the rendering subclass
	/// below adds only the markup.
	/// </summary>
	public class ContactPersonBase : FormBase<ContactPersonViewModel>
	{
		/// <summary>
		/// Set by the parent; may arrive null, in which case rendering uses an empty contact
		/// person.
		/// </summary>
		[Parameter] public VECTONX.Library.Core.ContactPerson ContactPerson { get; set; }

		/// <summary>
		/// Runs once, before the first parameter pass assigns a model, so the view model's setup
		/// cannot depend on the contact person.
		/// </summary>
		protected override async Task OnInitializedAsync()
		{
			// No entries are added to the map, so InitializeAsync gets no arguments from this
			// component.
			var parameters = new ParameterMap(0);

			await ViewModel.InitializeAsync(parameters);

			await base.OnInitializedAsync();
		}

		/// <summary>
		/// Runs on every parameter update, so a new ContactPerson from the parent replaces the
		/// model on each pass.
		/// </summary>
		protected override async Task OnParametersSetAsync()
		{
			//nastaveni modelu
			await base.OnParametersSetAsync();
			// Assigned after the base call, so the model swap is the last step before the next
			// render reads ViewModel.Model.
			ViewModel.Model = ContactPerson;
		}

		/// <summary>
		/// Adapts the model's BornDay, BornMonth and BornYear to int? so the spin editors can bind
		/// to them; reads and writes pass straight through to Source with no state of their own.
		/// </summary>
		protected sealed class ContactPersonBinder : BinderBase<VECTONX.Library.Core.ContactPerson>
		{
			public ContactPersonBinder(VECTONX.Library.Core.ContactPerson source) : base(source) { }

			/// <summary>
			/// ToNullable converts the stored value for the editor, and ToValue converts the
			/// editor's int? back before it is stored; the same pair is used for month and year.
			/// </summary>
			public int? BornDay { get => Source.BornDay.ToNullable(); set => Source.BornDay = value.ToValue(); }
			public int? BornMonth { get => Source.BornMonth.ToNullable(); set => Source.BornMonth = value.ToValue(); }
			public int? BornYear { get => Source.BornYear.ToNullable(); set => Source.BornYear = value.ToValue(); }
		}
	}

	[Authorize]
	public class ContactPerson : ContactPersonBase
	{

		/// <summary>
		/// Builds the layout on every render; each numeric sequence id must stay unique and
		/// unchanged between renders, because Blazor diffs render trees by these ids.
		/// </summary>
		protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
		{
		
			// Reads the model fresh on each render, so a model swapped in OnParametersSetAsync
			// shows up here.
			VECTONX.Library.Core.ContactPerson contactPerson = base.ViewModel.Model ?? VECTONX.Library.Core.ContactPerson.Empty();
			// A new binder is created on each render but wraps the same contactPerson, so writes
			// through it land on the object the layout shows.
			var contactPersonBinder = new BRATEREX.WebClient.Views.BELSADEX.Areas.Core.Components.ContactPersonBase.ContactPersonBinder(contactPerson);

			__builder.OpenComponent<DevExpress.Blazor.DxFormLayout>(0);
			// Data gives the layout its source object; each item's Field string below must match a
			// property name on it, or the item cannot bind.
			__builder.AddComponentParameter(1, "Data", contactPerson);
			__builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
				__builder2.OpenComponent<DevExpress.Blazor.DxFormLayoutGroup>(3);
				__builder2.AddComponentParameter(4, "Caption", BRATEREX.WebClient.Views.BELSADEX.Properties.Resources.ContactPerson_Person);
				// First group, four of twelve medium-screen columns wide.
				__builder2.AddComponentParameter(5, "ColSpanMd", 4);
				__builder2.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
					__builder3.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(7);
					__builder3.AddComponentParameter(8, "Caption", BRATEREX.WebClient.Views.BELSADEX.Properties.Resources.ContactPerson_FirstName);
					__builder3.AddComponentParameter(9, "Field", "FirstName");
					// ReadOnly is the negation of CanWriteProperty, so the model decides per
					// property whether the editor accepts input; the same pattern repeats for
					// every field.
					__builder3.AddComponentParameter(10, "ReadOnly", contactPerson.CanWriteProperty(nameof(contactPerson.FirstName)).Equals(false));
					__builder3.AddComponentParameter(11, "ColSpanMd", 12);
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(12, "\r\n\t\t");
					__builder3.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(13);
					// Unlike FirstName, this caption comes from the model's GetFriendlyName rather
					// than a resource string, as do all three birth-date captions.
					__builder3.AddComponentParameter(14, "Caption", contactPerson.GetFriendlyName("LastName"));
					__builder3.AddComponentParameter(15, "Field", "LastName");
					__builder3.AddComponentParameter(16, "ReadOnly", contactPerson.CanWriteProperty(nameof(contactPerson.LastName)).Equals(false));
					__builder3.AddComponentParameter(17, "ColSpanMd", 12);
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(18, "\r\n\t\t");
					__builder3.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(19);
					// Label-only item with no Field; its template shows the BornDate friendly name
					// as a heading over the three parts below.
					__builder3.AddComponentParameter(20, "ColSpanMd", 12);
					__builder3.AddAttribute(21, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
						__builder4.AddContent(22, contactPerson.GetFriendlyName("BornDate"));
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(23, "\r\n\t\t");
					__builder3.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(24);
					__builder3.AddComponentParameter(25, "Caption", contactPerson.GetFriendlyName("BornDay"));
					__builder3.AddComponentParameter(26, "Field", "BornDay");
					// BeginRow starts a new row; day, month and year take four columns each, so
					// the three fill one twelve-column row.
					__builder3.AddComponentParameter(27, "BeginRow", true);
					__builder3.AddComponentParameter(28, "ColSpanMd", 4);
					// A template replaces the default editor so the value goes through the binder
					// as int? instead of being bound directly by Field.
					__builder3.AddAttribute(29, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
						__builder4.OpenComponent<DevExpress.Blazor.DxSpinEdit<System.Nullable<int>>>(30);
						// G0 is the general .NET numeric format with default precision, so whole
						// numbers show as plain digits.
						__builder4.AddComponentParameter(31, "DisplayFormat", "G0");
						__builder4.AddComponentParameter(32, "ReadOnly", contactPerson.CanWriteProperty("BornDay").Equals(false));
						__builder4.AddComponentParameter(33, "Value", contactPersonBinder.BornDay);
						// Writes the picked value back through the binder's setter, which converts
						// it before storing it on the model.
						__builder4.AddComponentParameter(34, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<int>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => contactPersonBinder.BornDay = __value, contactPersonBinder.BornDay)));
						// ValueExpression names the bound member so validation and field identity
						// attach to BornDay.
						__builder4.AddComponentParameter(35, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.Nullable<int>>>)(() => contactPersonBinder.BornDay));
						__builder4.CloseComponent();
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(36, "\r\n\t\t");
					__builder3.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(37);
					__builder3.AddComponentParameter(38, "Caption", contactPerson.GetFriendlyName("BornMonth"));
					__builder3.AddComponentParameter(39, "Field", "BornMonth");
					__builder3.AddComponentParameter(40, "ColSpanMd", 4);
					__builder3.AddAttribute(41, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
						__builder4.OpenComponent<DevExpress.Blazor.DxSpinEdit<System.Nullable<int>>>(42);
						__builder4.AddComponentParameter(43, "DisplayFormat", "G0");
						__builder4.AddComponentParameter(44, "ReadOnly", contactPerson.CanWriteProperty("BornMonth").Equals(false));
						__builder4.AddComponentParameter(45, "Value", contactPersonBinder.BornMonth);
						// Same binding as BornDay, routed through the binder's BornMonth property.
						__builder4.AddComponentParameter(46, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<int>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => contactPersonBinder.BornMonth = __value, contactPersonBinder.BornMonth)));
						__builder4.AddComponentParameter(47, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.Nullable<int>>>)(() => contactPersonBinder.BornMonth));
						__builder4.CloseComponent();
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(48, "\r\n\t\t");
					__builder3.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(49);
					__builder3.AddComponentParameter(50, "Caption", contactPerson.GetFriendlyName("BornYear"));
					__builder3.AddComponentParameter(51, "Field", "BornYear");
					__builder3.AddComponentParameter(52, "ColSpanMd", 4);
					__builder3.AddAttribute(53, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
						__builder4.OpenComponent<DevExpress.Blazor.DxSpinEdit<System.Nullable<int>>>(54);
						__builder4.AddComponentParameter(55, "DisplayFormat", "G0");
						__builder4.AddComponentParameter(56, "ReadOnly", contactPerson.CanWriteProperty("BornYear").Equals(false));
						__builder4.AddComponentParameter(57, "Value", contactPersonBinder.BornYear);
						// Same binding as BornDay, routed through the binder's BornYear property.
						__builder4.AddComponentParameter(58, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<int>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => contactPersonBinder.BornYear = __value, contactPersonBinder.BornYear)));
						__builder4.AddComponentParameter(59, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<System.Nullable<int>>>)(() => contactPersonBinder.BornYear));
						__builder4.CloseComponent();
					}
					));
					__builder3.CloseComponent();
				}
				));
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(60, "\r\n\t");
				__builder2.OpenComponent<DevExpress.Blazor.DxFormLayoutGroup>(61);
				__builder2.AddComponentParameter(62, "Caption", BRATEREX.WebClient.Views.BELSADEX.Properties.Resources.ContactPerson_Additional);
				// Second group, six of twelve medium-screen columns wide.
				__builder2.AddComponentParameter(63, "ColSpanMd", 6);
				__builder2.AddAttribute(64, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
					__builder3.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(65);
					__builder3.AddComponentParameter(66, "Caption", BRATEREX.WebClient.Views.BELSADEX.Properties.Resources.ContactPerson_Prefix);
					__builder3.AddComponentParameter(67, "Field", "Prefix");
					__builder3.AddComponentParameter(68, "ReadOnly", contactPerson.CanWriteProperty("Prefix").Equals(false));
					// Prefix, BornNumber and gender take four columns each and fill the group's
					// first row.
					__builder3.AddComponentParameter(69, "ColSpanMd", 4);
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(70, "\r\n\t\t");
					__builder3.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(71);
					__builder3.AddComponentParameter(72, "Caption", BRATEREX.WebClient.Views.BELSADEX.Properties.Resources.ContactPerson_BornNumber);
					__builder3.AddComponentParameter(73, "Field", "BornNumber");
					__builder3.AddComponentParameter(74, "ReadOnly", contactPerson.CanWriteProperty("BornNumber").Equals(false));
					__builder3.AddComponentParameter(75, "ColSpanMd", 4);
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(76, "\r\n\t\t");
					__builder3.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(77);
					__builder3.AddComponentParameter(78, "Caption", BRATEREX.WebClient.Views.BELSADEX.Properties.Resources.ContactPerson_IDGenderType);
					__builder3.AddComponentParameter(79, "Field", "IDGenderType");
					__builder3.AddComponentParameter(80, "ColSpanMd", 4);
					__builder3.AddAttribute(81, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder4) => {
						// Combo box of DialEntry items whose int ID is stored and whose Name is
						// shown.
						__builder4.OpenComponent<DevExpress.Blazor.DxComboBox<AvalancheX.Tools.DialEntry, int>>(82);
						// The choice list comes from the view model, so it must be loaded there
						// before the combo box can show the gender names.
						__builder4.AddComponentParameter(83, "Data", base.ViewModel.GenderTypeDial);
						__builder4.AddComponentParameter(84, "ValueFieldName", "ID");
						__builder4.AddComponentParameter(85, "TextFieldName", "Name");
						__builder4.AddComponentParameter(86, "ReadOnly", contactPerson.CanWriteProperty("IDGenderType").Equals(false));
						__builder4.AddComponentParameter(87, "Value", contactPerson.IDGenderType);
						// IDGenderType is already an int, so it binds straight to the model with
						// no binder.
						__builder4.AddComponentParameter(88, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => contactPerson.IDGenderType = __value, contactPerson.IDGenderType)));
						__builder4.AddComponentParameter(89, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<int>>)(() => contactPerson.IDGenderType));
						__builder4.CloseComponent();
					}
					));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(90, "\r\n\t\t");
					__builder3.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(91);
					__builder3.AddComponentParameter(92, "Caption", BRATEREX.WebClient.Views.BELSADEX.Properties.Resources.ContactPerson_Suffix);
					__builder3.AddComponentParameter(93, "Field", "Suffix");
					__builder3.AddComponentParameter(94, "ReadOnly", contactPerson.CanWriteProperty("Suffix").Equals(false));
					// BeginRow forces a new row here, so Suffix and the identification card number
					// share one row and leave four columns empty; MiddleName and BornName below
					// start rows the same way.
					__builder3.AddComponentParameter(95, "BeginRow", true);
					__builder3.AddComponentParameter(96, "ColSpanMd", 4);
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(97, "\r\n\t\t");
					__builder3.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(98);
					__builder3.AddComponentParameter(99, "Caption", BRATEREX.WebClient.Views.BELSADEX.Properties.Resources.ContactPerson_IdentificationCardNumber);
					__builder3.AddComponentParameter(100, "Field", "IdentificationCardNumber");
					__builder3.AddComponentParameter(101, "ReadOnly", contactPerson.CanWriteProperty("IdentificationCardNumber").Equals(false));
					__builder3.AddComponentParameter(102, "ColSpanMd", 4);
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(103, "\r\n\t\t");
					__builder3.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(104);
					__builder3.AddComponentParameter(105, "Caption", BRATEREX.WebClient.Views.BELSADEX.Properties.Resources.ContactPerson_MiddleName);
					__builder3.AddComponentParameter(106, "Field", "MiddleName");
					__builder3.AddComponentParameter(107, "ReadOnly", contactPerson.CanWriteProperty("MiddleName").Equals(false));
					__builder3.AddComponentParameter(108, "BeginRow", true);
					__builder3.AddComponentParameter(109, "ColSpanMd", 4);
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(110, "\r\n\t\t");
					__builder3.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(111);
					__builder3.AddComponentParameter(112, "Caption", BRATEREX.WebClient.Views.BELSADEX.Properties.Resources.ContactPerson_PassportNumber);
					__builder3.AddComponentParameter(113, "Field", "PassportNumber");
					__builder3.AddComponentParameter(114, "ReadOnly", contactPerson.CanWriteProperty("PassportNumber").Equals(false));
					__builder3.AddComponentParameter(115, "ColSpanMd", 4);
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(116, "\r\n\t\t");
					__builder3.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(117);
					__builder3.AddComponentParameter(118, "Caption", BRATEREX.WebClient.Views.BELSADEX.Properties.Resources.ContactPerson_BornName);
					__builder3.AddComponentParameter(119, "Field", "BornName");
					__builder3.AddComponentParameter(120, "ReadOnly", contactPerson.CanWriteProperty("BornName").Equals(false));
					__builder3.AddComponentParameter(121, "BeginRow", true);
					__builder3.AddComponentParameter(122, "ColSpanMd", 4);
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(123, "\r\n\t\t");
					__builder3.OpenComponent<DevExpress.Blazor.DxFormLayoutItem>(124);
					__builder3.AddComponentParameter(125, "Caption", BRATEREX.WebClient.Views.BELSADEX.Properties.Resources.ContactPerson_DrivingLicenceNumber);
					__builder3.AddComponentParameter(126, "Field", "DrivingLicenceNumber");
					__builder3.AddComponentParameter(127, "ReadOnly", contactPerson.CanWriteProperty("DrivingLicenceNumber").Equals(false));
					__builder3.AddComponentParameter(128, "ColSpanMd", 4);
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
