/*
 * Renders an editable vehicle form for the view model's current record, or nothing while that
 * record is still loading. The render method picks the record (falling back to `Empty()`), builds
 * a binder from it and wraps everything in an `EditForm` with a validator. Two form layout groups
 * follow: identification, brand and model in the first; engine, dates, mileage and tyre sizes in
 * the second. Most editors write straight into the record, while spin editors bind to the binder's
 * nullable properties and three combo boxes route changes to handlers in the base class. Each
 * editor's caption and read-only state come from the record itself, keyed by property name.
 */
using System.Linq.Expressions;
using AvalancheX.WasmClient.Components.Forms;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using ContactVehicleModel = VECTONX.Library.Contact.ContactVehicle;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Components;


[Authorize]
public class ContactVehicle : ContactVehicleBase
{
	/// <summary>
	/// Runs on every render, so the record, binder and group span are recomputed from the current
	/// view model each time. Every callback below closes over these locals, so an edit lands on the
	/// record that was current at the last render.
	/// </summary>
	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	{
		// When the view model has no record, `Empty()` provides one so every editor below can read
		// properties without null checks.
		var contactVehicle = ViewModel.Model ?? VECTONX.Library.Contact.ContactVehicle.Empty();
		// Spin editors bind to this binder's nullable properties instead of the record's own. A
		// new binder is built on each render, so anything it keeps lasts only until the next
		// render.
		var contactVehicleBinder = new ContactVehicleBase.ContactVehicleBinder(contactVehicle);
		// The form is hidden only while the record is null and the view model is busy. Example:
		// `Model` null with `IsBusy` true renders nothing; `Model` null with `IsBusy` false
		// renders the full form over the `Empty()` record.
		var isEmpty = ViewModel.Model == null && ViewModel.IsBusy;
		// Span of each group on the 12-column layout grid. `Vertical` gives 12, so the two groups
		// stack; any other orientation gives 6, so they sit side by side.
		var groupColSpan = Orientation == DevExpress.Blazor.Orientation.Vertical ? 12 : 6;

		// While loading, no markup at all is emitted, not even a placeholder, so the component
		// occupies no space.
		if (!isEmpty)
		{
			// The integer passed to each builder call is a sequence number the renderer uses to
			// match nodes between renders. Any new editor needs its own unique numbers, and
			// existing ones must stay constant.
			__builder.OpenComponent<EditForm>(0);
			// `EditForm` builds its `EditContext` around this instance and builds a new one when a
			// different instance arrives. Replacing `ViewModel.Model` therefore discards the old
			// field state and validation messages.
			__builder.AddComponentParameter(1, "Model", contactVehicle);
			__builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(editContext => __builder2 =>
			{
				// Placed inside the `EditForm`, the validator receives the cascaded `EditContext`
				// for the record; no parameters are set on it here.
				__builder2.OpenComponent<NotifyDataErrorInfoValidator>(3);
				__builder2.CloseComponent();
				__builder2.AddMarkupContent(4, "\r\n\t\t");

				__builder2.OpenComponent<DxFormLayout>(5);
				// The layout receives the same record as `Data`, yet every editor below still
				// binds its value explicitly rather than through the layout.
				__builder2.AddComponentParameter(6, "Data", contactVehicle);
				__builder2.AddAttribute(7, "ChildContent", (RenderFragment)(__builder3 =>
				{
					__builder3.OpenComponent<DxFormLayoutGroup>(8);
					// Both groups use the same computed span, so a change of `Orientation` moves
					// them together.
					__builder3.AddComponentParameter(9, "ColSpanMd", groupColSpan);
					__builder3.AddAttribute(10, "ChildContent", (RenderFragment)(__builder4 =>
					{
						__builder4.OpenComponent<DxFormLayoutItem>(11);
						// Captions are looked up by property name through `nameof`, so renaming a
						// model property keeps its caption lookup in step.
						__builder4.AddComponentParameter(12, "Caption", contactVehicle.GetFriendlyName(nameof(ContactVehicleModel.SPZ)));
						// Items take half of the group's width, so two items share a row;
						// `BeginRow` on every second item forces the break.
						__builder4.AddComponentParameter(13, "ColSpanMd", 6);
						// The item's `context` argument is never used here; the editor reads and
						// writes the captured record directly.
						__builder4.AddAttribute(14, "ChildContent", (RenderFragment<object>)(context => __builder5 =>
						{
							__builder5.OpenComponent<DxTextBox>(15);
							__builder5.AddComponentParameter(16, "Text", contactVehicle.SPZ);
							// The plate text is normalized on each change: null becomes an empty
							// string and the rest is upper-cased with the current culture.
							// Example: typed "ab 123" is stored as "AB 123" and shown that way
							// after the re-render. Other text boxes store raw input.
							__builder5.AddComponentParameter(17, "TextChanged", EventCallback.Factory.Create<string>(this, (spz) => contactVehicle.SPZ = (spz ?? string.Empty).ToUpper()));
							// The expression names the bound property, so the `EditContext` can
							// attach validation messages to `SPZ`. It must point at the same
							// property that `Text` reads.
							__builder5.AddComponentParameter(18, "TextExpression", (Expression<Func<string>>)(() => contactVehicle.SPZ));
							__builder5.AddComponentParameter(19, "CssClass", "spz-edit-box");
							// `ReadOnly` negates `CanWriteProperty` for this property and is
							// re-evaluated on every render, so the model's write rules decide per
							// field which editors accept input. Example: if `SPZ` is not writable,
							// the box shows its value but is locked.
							__builder5.AddComponentParameter(20, "ReadOnly", !contactVehicle.CanWriteProperty(nameof(ContactVehicleModel.SPZ)));
							__builder5.CloseComponent();
						}));
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(21, "\r\n\t\t\t\t");

						__builder4.OpenComponent<DxFormLayoutItem>(22);
						__builder4.AddComponentParameter(23, "Caption", contactVehicle.GetFriendlyName(nameof(ContactVehicleModel.IDRegistrationCountry)));
						__builder4.AddComponentParameter(24, "ColSpanMd", 6);
						__builder4.AddAttribute(25, "ChildContent", (RenderFragment<object>)(context => __builder5 =>
						{
							__builder5.OpenComponent<DxComboBox<VECTONX.Library.Core.CountryDialEntry, int>>(26);
							// Options come from the view model's country list. Entries are mapped
							// by the names of their `ID` and `Name` properties, and the `int`
							// value type must match `IDRegistrationCountry`.
							__builder5.AddComponentParameter(27, "Data", ViewModel.CountryDial);
							__builder5.AddComponentParameter(28, "ValueFieldName", nameof(VECTONX.Library.Core.CountryDialEntry.ID));
							__builder5.AddComponentParameter(29, "TextFieldName", nameof(VECTONX.Library.Core.CountryDialEntry.Name));
							__builder5.AddComponentParameter(30, "Value", contactVehicle.IDRegistrationCountry);
							// Unlike most combo boxes here, a country change goes through
							// `OnIDRegistrationCountryChanged` in the base class rather than a
							// direct assignment. Any work tied to a country change belongs in that
							// handler.
							__builder5.AddComponentParameter(31, "ValueChanged", EventCallback.Factory.Create<int>(this, OnIDRegistrationCountryChanged));
							__builder5.AddComponentParameter(32, "ValueExpression", (Expression<Func<int>>)(() => contactVehicle.IDRegistrationCountry));
							__builder5.AddComponentParameter(33, "ReadOnly", !contactVehicle.CanWriteProperty(nameof(ContactVehicleModel.IDRegistrationCountry)));
							__builder5.CloseComponent();
						}));
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(34, "\r\n\t\t\t\t");

						__builder4.OpenComponent<DxFormLayoutItem>(35);
						__builder4.AddComponentParameter(36, "Caption", contactVehicle.GetFriendlyName(nameof(ContactVehicleModel.VIN)));
						// `BeginRow` starts a new row at VIN, so VIN and the manufacture year
						// always pair up regardless of how the items above wrapped.
						__builder4.AddComponentParameter(37, "BeginRow", true);
						__builder4.AddComponentParameter(38, "ColSpanMd", 6);
						__builder4.AddAttribute(39, "ChildContent", (RenderFragment<object>)(context => __builder5 =>
						{
							__builder5.OpenComponent<DxTextBox>(40);
							__builder5.AddComponentParameter(41, "ReadOnly", !contactVehicle.CanWriteProperty(nameof(ContactVehicleModel.VIN)));
							__builder5.AddComponentParameter(42, "Text", contactVehicle.VIN);
							// VIN is stored exactly as typed, with no trimming or case change,
							// unlike `SPZ`.
							__builder5.AddComponentParameter(43, "TextChanged", EventCallback.Factory.Create<string>(this, (__value) => contactVehicle.VIN = __value));
							__builder5.AddComponentParameter(44, "TextExpression", (Expression<Func<string>>)(() => contactVehicle.VIN));
							__builder5.CloseComponent();
						}));
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(45, "\r\n\t\t\t\t");

						__builder4.OpenComponent<DxFormLayoutItem>(46);
						__builder4.AddComponentParameter(47, "Caption", contactVehicle.GetFriendlyName(nameof(ContactVehicleModel.ManufactureYear)));
						__builder4.AddComponentParameter(48, "ColSpanMd", 6);
						__builder4.AddAttribute(49, "ChildContent", (RenderFragment<object>)(context => __builder5 =>
						{
							__builder5.OpenComponent<DxSpinEdit<int?>>(50);
							// "G0" shows the year without a group separator. Example: 2015
							// displays as 2015, where "N0" would give 2,015 in an English culture.
							__builder5.AddComponentParameter(51, "DisplayFormat", "G0");
							__builder5.AddComponentParameter(52, "ReadOnly", !contactVehicle.CanWriteProperty(nameof(ContactVehicleModel.ManufactureYear)));
							// The year is read and written through the binder's `int?` property,
							// so the spin editor can hold an empty value. How that value reaches
							// the record is up to the binder.
							__builder5.AddComponentParameter(53, "Value", contactVehicleBinder.ManufactureYear);
							// The callback is created with this component as its receiver, so the
							// event is dispatched through the component before the next render
							// picks up the new value.
							__builder5.AddComponentParameter(54, "ValueChanged", EventCallback.Factory.Create<int?>(this, (__value) => contactVehicleBinder.ManufactureYear = __value));
							__builder5.AddComponentParameter(55, "ValueExpression", (Expression<Func<int?>>)(() => contactVehicleBinder.ManufactureYear));
							__builder5.CloseComponent();
						}));
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(56, "\r\n\t\t\t\t");

						__builder4.OpenComponent<DxFormLayoutItem>(57);
						__builder4.AddComponentParameter(58, "Caption", contactVehicle.GetFriendlyName(nameof(ContactVehicleModel.IDVehicleKind)));
						// Starts the row pairing vehicle kind with bodywork.
						__builder4.AddComponentParameter(59, "BeginRow", true);
						__builder4.AddComponentParameter(60, "ColSpanMd", 6);
						__builder4.AddAttribute(61, "ChildContent", (RenderFragment<object>)(context => __builder5 =>
						{
							__builder5.OpenComponent<DxComboBox<VECTONX.Library.Contact.VehicleKindDialEntry, int>>(62);
							// Kind options come from `VehicleKindDial`. Kind, bodywork and fuel
							// changes are assigned straight to the record, with no base-class
							// handler.
							__builder5.AddComponentParameter(63, "Data", ViewModel.VehicleKindDial);
							__builder5.AddComponentParameter(64, "ValueFieldName", nameof(VECTONX.Library.Contact.VehicleKindDialEntry.ID));
							__builder5.AddComponentParameter(65, "TextFieldName", nameof(VECTONX.Library.Contact.VehicleKindDialEntry.Name));
							__builder5.AddComponentParameter(66, "ReadOnly", !contactVehicle.CanWriteProperty(nameof(ContactVehicleModel.IDVehicleKind)));
							__builder5.AddComponentParameter(67, "Value", contactVehicle.IDVehicleKind);
							__builder5.AddComponentParameter(68, "ValueChanged", EventCallback.Factory.Create<int>(this, (__value) => contactVehicle.IDVehicleKind = __value));
							__builder5.AddComponentParameter(69, "ValueExpression", (Expression<Func<int>>)(() => contactVehicle.IDVehicleKind));
							__builder5.CloseComponent();
						}));
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(70, "\r\n\t\t\t\t");

						__builder4.OpenComponent<DxFormLayoutItem>(71);
						__builder4.AddComponentParameter(72, "Caption", contactVehicle.GetFriendlyName(nameof(ContactVehicleModel.IDVehicleBodywork)));
						__builder4.AddComponentParameter(73, "ColSpanMd", 6);
						__builder4.AddAttribute(74, "ChildContent", (RenderFragment<object>)(context => __builder5 =>
						{
							__builder5.OpenComponent<DxComboBox<AvalancheX.Tools.DialEntry, int>>(75);
							// Bodywork entries are plain `DialEntry` items, so the field names
							// resolve directly against that type.
							__builder5.AddComponentParameter(76, "Data", ViewModel.VehicleBodyworkDial);
							__builder5.AddComponentParameter(77, "ValueFieldName", nameof(AvalancheX.Tools.DialEntry.ID));
							__builder5.AddComponentParameter(78, "TextFieldName", nameof(AvalancheX.Tools.DialEntry.Name));
							__builder5.AddComponentParameter(79, "ReadOnly", !contactVehicle.CanWriteProperty(nameof(ContactVehicleModel.IDVehicleBodywork)));
							__builder5.AddComponentParameter(80, "Value", contactVehicle.IDVehicleBodywork);
							__builder5.AddComponentParameter(81, "ValueChanged", EventCallback.Factory.Create<int>(this, (__value) => contactVehicle.IDVehicleBodywork = __value));
							__builder5.AddComponentParameter(82, "ValueExpression", (Expression<Func<int>>)(() => contactVehicle.IDVehicleBodywork));
							__builder5.CloseComponent();
						}));
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(83, "\r\n\t\t\t\t");

						__builder4.OpenComponent<DxFormLayoutItem>(84);
						__builder4.AddComponentParameter(85, "Caption", contactVehicle.GetFriendlyName(nameof(ContactVehicleModel.IDVehicleBrand)));
						__builder4.AddComponentParameter(86, "BeginRow", true);
						// This item sets `BeginRow` but no `ColSpanMd`, so its width is left to
						// the layout default rather than the half width its neighbours use.
						__builder4.AddAttribute(87, "ChildContent", (RenderFragment<object>)(context => __builder5 =>
						{
							__builder5.OpenComponent<DxComboBox<AvalancheX.Tools.DialEntry, int>>(88);
							__builder5.AddComponentParameter(89, "Data", ViewModel.VehicleBrandDial);
							__builder5.AddComponentParameter(90, "ValueFieldName", nameof(AvalancheX.Tools.DialEntry.ID));
							__builder5.AddComponentParameter(91, "TextFieldName", nameof(AvalancheX.Tools.DialEntry.Name));
							__builder5.AddComponentParameter(92, "Value", contactVehicle.IDVehicleBrand);
							__builder5.AddComponentParameter(93, "ValueExpression", (Expression<Func<int>>)(() => contactVehicle.IDVehicleBrand));
							// Brand changes go through `OnIDVehicleBrandChanged` in the base
							// class. `BrandName` beside it is a separate property with its own
							// free-text editor.
							__builder5.AddComponentParameter(94, "ValueChanged", EventCallback.Factory.Create<int>(this, OnIDVehicleBrandChanged));
							__builder5.AddComponentParameter(95, "ReadOnly", !contactVehicle.CanWriteProperty(nameof(ContactVehicleModel.IDVehicleBrand)));
							__builder5.CloseComponent();
						}));
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(96, "\r\n\t\t\t\t");

						__builder4.OpenComponent<DxFormLayoutItem>(97);
						__builder4.AddComponentParameter(98, "Caption", contactVehicle.GetFriendlyName(nameof(ContactVehicleModel.BrandName)));
						__builder4.AddComponentParameter(99, "ColSpanMd", 6);
						__builder4.AddAttribute(100, "ChildContent", (RenderFragment<object>)(context => __builder5 =>
						{
							__builder5.OpenComponent<DxTextBox>(101);
							__builder5.AddComponentParameter(102, "ReadOnly", !contactVehicle.CanWriteProperty(nameof(ContactVehicleModel.BrandName)));
							__builder5.AddComponentParameter(103, "Text", contactVehicle.BrandName);
							// The brand name text is stored as typed and is independent of the
							// brand chosen in the combo box.
							__builder5.AddComponentParameter(104, "TextChanged", EventCallback.Factory.Create<string>(this, (__value) => contactVehicle.BrandName = __value));
							__builder5.AddComponentParameter(105, "TextExpression", (Expression<Func<string>>)(() => contactVehicle.BrandName));
							__builder5.CloseComponent();
						}));
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(106, "\r\n\t\t\t\t");

						__builder4.OpenComponent<DxFormLayoutItem>(107);
						__builder4.AddComponentParameter(108, "Caption", contactVehicle.GetFriendlyName(nameof(ContactVehicleModel.IDVehicleModelSerie)));
						__builder4.AddComponentParameter(109, "BeginRow", true);
						__builder4.AddComponentParameter(110, "ColSpanMd", 6);
						__builder4.AddAttribute(111, "ChildContent", (RenderFragment<object>)(context => __builder5 =>
						{
							__builder5.OpenComponent<DxComboBox<VECTONX.Library.Contact.VehicleModelSerieDialEntry, int>>(112);
							// The list is typed as `VehicleModelSerieDialEntry`, but the field
							// names come from `DialEntry` through `nameof`. Both only yield the
							// strings "ID" and "Name", so this works as long as the entry type
							// exposes properties with those names.
							__builder5.AddComponentParameter(113, "Data", ViewModel.VehicleModelSerieDialEntries);
							__builder5.AddComponentParameter(114, "ValueFieldName", nameof(AvalancheX.Tools.DialEntry.ID));
							__builder5.AddComponentParameter(115, "TextFieldName", nameof(AvalancheX.Tools.DialEntry.Name));
							__builder5.AddComponentParameter(116, "Value", contactVehicle.IDVehicleModelSerie);
							__builder5.AddComponentParameter(117, "ValueExpression", (Expression<Func<int>>)(() => contactVehicle.IDVehicleModelSerie));
							// Series changes are routed through `OnIDVehicleModelSerieChanged` in
							// the base class, like brand and country.
							__builder5.AddComponentParameter(118, "ValueChanged", EventCallback.Factory.Create<int>(this, OnIDVehicleModelSerieChanged));
							__builder5.AddComponentParameter(119, "ReadOnly", !contactVehicle.CanWriteProperty(nameof(ContactVehicleModel.IDVehicleModelSerie)));
							__builder5.CloseComponent();
						}));
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(120, "\r\n\t\t\t\t");

						__builder4.OpenComponent<DxFormLayoutItem>(121);
						__builder4.AddComponentParameter(122, "Caption", contactVehicle.GetFriendlyName(nameof(ContactVehicleModel.ModelSerieName)));
						__builder4.AddComponentParameter(123, "ColSpanMd", 6);
						__builder4.AddAttribute(124, "ChildContent", (RenderFragment<object>)(context => __builder5 =>
						{
							__builder5.OpenComponent<DxTextBox>(125);
							__builder5.AddComponentParameter(126, "ReadOnly", !contactVehicle.CanWriteProperty(nameof(ContactVehicleModel.ModelSerieName)));
							__builder5.AddComponentParameter(127, "Text", contactVehicle.ModelSerieName);
							__builder5.AddComponentParameter(128, "TextChanged", EventCallback.Factory.Create<string>(this, (__value) => contactVehicle.ModelSerieName = __value));
							__builder5.AddComponentParameter(129, "TextExpression", (Expression<Func<string>>)(() => contactVehicle.ModelSerieName));
							__builder5.CloseComponent();
						}));
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(130, "\r\n\t\t\t\t");

						__builder4.OpenComponent<DxFormLayoutItem>(131);
						__builder4.AddComponentParameter(132, "Caption", contactVehicle.GetFriendlyName(nameof(ContactVehicleModel.IDVehicleModel)));
						__builder4.AddComponentParameter(133, "BeginRow", true);
						__builder4.AddComponentParameter(134, "ColSpanMd", 6);
						__builder4.AddAttribute(135, "ChildContent", (RenderFragment<object>)(context => __builder5 =>
						{
							__builder5.OpenComponent<DxComboBox<VECTONX.Library.Contact.VehicleModelDialEntry, int>>(136);
							// Model options come from `VehicleModelDialEntries`, and the same rule
							// on "ID" and "Name" field names applies as for the series combo.
							// Model changes are assigned directly.
							__builder5.AddComponentParameter(137, "Data", ViewModel.VehicleModelDialEntries);
							__builder5.AddComponentParameter(138, "ValueFieldName", nameof(AvalancheX.Tools.DialEntry.ID));
							__builder5.AddComponentParameter(139, "TextFieldName", nameof(AvalancheX.Tools.DialEntry.Name));
							__builder5.AddComponentParameter(140, "ReadOnly", !contactVehicle.CanWriteProperty(nameof(ContactVehicleModel.IDVehicleModel)));
							__builder5.AddComponentParameter(141, "Value", contactVehicle.IDVehicleModel);
							__builder5.AddComponentParameter(142, "ValueChanged", EventCallback.Factory.Create<int>(this, (__value) => contactVehicle.IDVehicleModel = __value));
							__builder5.AddComponentParameter(143, "ValueExpression", (Expression<Func<int>>)(() => contactVehicle.IDVehicleModel));
							__builder5.CloseComponent();
						}));
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(144, "\r\n\t\t\t\t");

						__builder4.OpenComponent<DxFormLayoutItem>(145);
						__builder4.AddComponentParameter(146, "Caption", contactVehicle.GetFriendlyName(nameof(ContactVehicleModel.Model)));
						__builder4.AddComponentParameter(147, "ColSpanMd", 6);
						__builder4.AddAttribute(148, "ChildContent", (RenderFragment<object>)(context => __builder5 =>
						{
							__builder5.OpenComponent<DxTextBox>(149);
							__builder5.AddComponentParameter(150, "ReadOnly", !contactVehicle.CanWriteProperty(nameof(ContactVehicleModel.Model)));
							__builder5.AddComponentParameter(151, "Text", contactVehicle.Model);
							// The free-text model field is stored as typed, next to the model
							// picked from the list.
							__builder5.AddComponentParameter(152, "TextChanged", EventCallback.Factory.Create<string>(this, (__value) => contactVehicle.Model = __value));
							__builder5.AddComponentParameter(153, "TextExpression", (Expression<Func<string>>)(() => contactVehicle.Model));
							__builder5.CloseComponent();
						}));
						__builder4.CloseComponent();
					}));
					__builder3.CloseComponent();
					__builder3.AddMarkupContent(154, "\r\n\t\t\t");

					// Second group: engine data, registration and `STK` dates, `KMState` with its
					// date, and both tyre sizes, laid out with the same span as the first group.
					__builder3.OpenComponent<DxFormLayoutGroup>(155);
					__builder3.AddComponentParameter(156, "ColSpanMd", groupColSpan);
					__builder3.AddAttribute(157, "ChildContent", (RenderFragment)(__builder4 =>
					{
						__builder4.OpenComponent<DxFormLayoutItem>(158);
						__builder4.AddComponentParameter(159, "Caption", contactVehicle.GetFriendlyName(nameof(ContactVehicleModel.EngineMaxPower)));
						__builder4.AddComponentParameter(160, "ColSpanMd", 6);
						__builder4.AddAttribute(161, "ChildContent", (RenderFragment<object>)(context => __builder5 =>
						{
							__builder5.OpenComponent<DxSpinEdit<int?>>(162);
							// "N0" formats whole numbers with the culture's group separator.
							// Example: 1598 displays as 1,598 in an English culture.
							__builder5.AddComponentParameter(163, "DisplayFormat", "N0");
							__builder5.AddComponentParameter(164, "ReadOnly", !contactVehicle.CanWriteProperty(nameof(ContactVehicleModel.EngineMaxPower)));
							// Power binds through the binder's `int?` property, as do stroke
							// volume, `KMState`, manufacture year and both tyre sizes.
							__builder5.AddComponentParameter(165, "Value", contactVehicleBinder.EngineMaxPower);
							__builder5.AddComponentParameter(166, "ValueChanged", EventCallback.Factory.Create<int?>(this, (__value) => contactVehicleBinder.EngineMaxPower = __value));
							__builder5.AddComponentParameter(167, "ValueExpression", (Expression<Func<int?>>)(() => contactVehicleBinder.EngineMaxPower));
							__builder5.CloseComponent();
						}));
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(168, "\r\n\t\t\t\t");

						__builder4.OpenComponent<DxFormLayoutItem>(169);
						__builder4.AddComponentParameter(170, "Caption", contactVehicle.GetFriendlyName(nameof(ContactVehicleModel.EngineStrokeVolume)));
						__builder4.AddComponentParameter(171, "ColSpanMd", 6);
						__builder4.AddAttribute(172, "ChildContent", (RenderFragment<object>)(context => __builder5 =>
						{
							__builder5.OpenComponent<DxSpinEdit<int?>>(173);
							__builder5.AddComponentParameter(174, "DisplayFormat", "N0");
							__builder5.AddComponentParameter(175, "ReadOnly", !contactVehicle.CanWriteProperty(nameof(ContactVehicleModel.EngineStrokeVolume)));
							__builder5.AddComponentParameter(176, "Value", contactVehicleBinder.EngineStrokeVolume);
							__builder5.AddComponentParameter(177, "ValueChanged", EventCallback.Factory.Create<int?>(this, (__value) => contactVehicleBinder.EngineStrokeVolume = __value));
							__builder5.AddComponentParameter(178, "ValueExpression", (Expression<Func<int?>>)(() => contactVehicleBinder.EngineStrokeVolume));
							__builder5.CloseComponent();
						}));
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(179, "\r\n\t\t\t\t");

						__builder4.OpenComponent<DxFormLayoutItem>(180);
						__builder4.AddComponentParameter(181, "Caption", contactVehicle.GetFriendlyName(nameof(ContactVehicleModel.EngineType)));
						__builder4.AddComponentParameter(182, "BeginRow", true);
						__builder4.AddComponentParameter(183, "ColSpanMd", 6);
						__builder4.AddAttribute(184, "ChildContent", (RenderFragment<object>)(context => __builder5 =>
						{
							__builder5.OpenComponent<DxTextBox>(185);
							__builder5.AddComponentParameter(186, "ReadOnly", !contactVehicle.CanWriteProperty(nameof(ContactVehicleModel.EngineType)));
							__builder5.AddComponentParameter(187, "Text", contactVehicle.EngineType);
							// Engine type text is stored as typed, without the normalization
							// applied to `SPZ`.
							__builder5.AddComponentParameter(188, "TextChanged", EventCallback.Factory.Create<string>(this, (__value) => contactVehicle.EngineType = __value));
							__builder5.AddComponentParameter(189, "TextExpression", (Expression<Func<string>>)(() => contactVehicle.EngineType));
							__builder5.CloseComponent();
						}));
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(190, "\r\n\t\t\t\t");

						__builder4.OpenComponent<DxFormLayoutItem>(191);
						__builder4.AddComponentParameter(192, "Caption", contactVehicle.GetFriendlyName(nameof(ContactVehicleModel.IDVehicleFuel)));
						__builder4.AddComponentParameter(193, "ColSpanMd", 6);
						__builder4.AddAttribute(194, "ChildContent", (RenderFragment<object>)(context => __builder5 =>
						{
							__builder5.OpenComponent<DxComboBox<AvalancheX.Tools.DialEntry, int>>(195);
							// Fuel options come from `VehicleFuelDial`; a change is assigned
							// directly to the record.
							__builder5.AddComponentParameter(196, "Data", ViewModel.VehicleFuelDial);
							__builder5.AddComponentParameter(197, "ValueFieldName", nameof(AvalancheX.Tools.DialEntry.ID));
							__builder5.AddComponentParameter(198, "TextFieldName", nameof(AvalancheX.Tools.DialEntry.Name));
							__builder5.AddComponentParameter(199, "ReadOnly", !contactVehicle.CanWriteProperty(nameof(ContactVehicleModel.IDVehicleFuel)));
							__builder5.AddComponentParameter(200, "Value", contactVehicle.IDVehicleFuel);
							__builder5.AddComponentParameter(201, "ValueChanged", EventCallback.Factory.Create<int>(this, (__value) => contactVehicle.IDVehicleFuel = __value));
							__builder5.AddComponentParameter(202, "ValueExpression", (Expression<Func<int>>)(() => contactVehicle.IDVehicleFuel));
							__builder5.CloseComponent();
						}));
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(203, "\r\n\t\t\t\t");

						__builder4.OpenComponent<DxFormLayoutItem>(204);
						__builder4.AddComponentParameter(205, "Caption", contactVehicle.GetFriendlyName(nameof(ContactVehicleModel.DateRegistration)));
						__builder4.AddComponentParameter(206, "BeginRow", true);
						__builder4.AddComponentParameter(207, "ColSpanMd", 6);
						__builder4.AddAttribute(208, "ChildContent", (RenderFragment<object>)(context => __builder5 =>
						{
							__builder5.OpenComponent<DxDateEdit<DateTime>>(209);
							// `MinDate` is the smallest `DateTime`, so no stored value falls below
							// the allowed range. Because the editor is typed as non-nullable
							// `DateTime`, the date cannot be cleared to null through this binding.
							__builder5.AddComponentParameter(210, "MinDate", DateTime.MinValue);
							__builder5.AddComponentParameter(211, "ReadOnly", !contactVehicle.CanWriteProperty(nameof(ContactVehicleModel.DateRegistration)));
							__builder5.AddComponentParameter(212, "Date", contactVehicle.DateRegistration);
							__builder5.AddComponentParameter(213, "DateChanged", EventCallback.Factory.Create<DateTime>(this, (__value) => contactVehicle.DateRegistration = __value));
							__builder5.AddComponentParameter(214, "DateExpression", (Expression<Func<DateTime>>)(() => contactVehicle.DateRegistration));
							__builder5.CloseComponent();
						}));
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(215, "\r\n\t\t\t\t");

						__builder4.OpenComponent<DxFormLayoutItem>(216);
						__builder4.AddComponentParameter(217, "Caption", contactVehicle.GetFriendlyName(nameof(ContactVehicleModel.STKDate)));
						__builder4.AddComponentParameter(218, "ColSpanMd", 6);
						__builder4.AddAttribute(219, "ChildContent", (RenderFragment<object>)(context => __builder5 =>
						{
							__builder5.OpenComponent<DxDateEdit<DateTime>>(220);
							// Same unrestricted lower bound as the registration date, applied to
							// `STKDate`.
							__builder5.AddComponentParameter(221, "MinDate", DateTime.MinValue);
							__builder5.AddComponentParameter(222, "ReadOnly", !contactVehicle.CanWriteProperty(nameof(ContactVehicleModel.STKDate)));
							__builder5.AddComponentParameter(223, "Date", contactVehicle.STKDate);
							__builder5.AddComponentParameter(224, "DateChanged", EventCallback.Factory.Create<DateTime>(this, (__value) => contactVehicle.STKDate = __value));
							__builder5.AddComponentParameter(225, "DateExpression", (Expression<Func<DateTime>>)(() => contactVehicle.STKDate));
							__builder5.CloseComponent();
						}));
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(226, "\r\n\t\t\t\t");

						__builder4.OpenComponent<DxFormLayoutItem>(227);
						__builder4.AddComponentParameter(228, "Caption", contactVehicle.GetFriendlyName(nameof(ContactVehicleModel.KMState)));
						__builder4.AddComponentParameter(229, "BeginRow", true);
						__builder4.AddComponentParameter(230, "ColSpanMd", 6);
						__builder4.AddAttribute(231, "ChildContent", (RenderFragment<object>)(context => __builder5 =>
						{
							__builder5.OpenComponent<DxSpinEdit<int?>>(232);
							// Same whole-number format as engine power. Example: 123456 displays
							// as 123,456 in an English culture.
							__builder5.AddComponentParameter(233, "DisplayFormat", "N0");
							__builder5.AddComponentParameter(234, "ReadOnly", !contactVehicle.CanWriteProperty(nameof(ContactVehicleModel.KMState)));
							__builder5.AddComponentParameter(235, "Value", contactVehicleBinder.KMState);
							__builder5.AddComponentParameter(236, "ValueChanged", EventCallback.Factory.Create<int?>(this, (__value) => contactVehicleBinder.KMState = __value));
							__builder5.AddComponentParameter(237, "ValueExpression", (Expression<Func<int?>>)(() => contactVehicleBinder.KMState));
							__builder5.CloseComponent();
						}));
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(238, "\r\n\t\t\t\t");

						__builder4.OpenComponent<DxFormLayoutItem>(239);
						__builder4.AddComponentParameter(240, "Caption", contactVehicle.GetFriendlyName(nameof(ContactVehicleModel.KMStateDate)));
						__builder4.AddComponentParameter(241, "ColSpanMd", 6);
						__builder4.AddAttribute(242, "ChildContent", (RenderFragment<object>)(context => __builder5 =>
						{
							__builder5.OpenComponent<DxDateEdit<DateTime>>(243);
							// The date for `KMState` uses the same unrestricted lower bound and
							// non-nullable `DateTime` binding as the other dates.
							__builder5.AddComponentParameter(244, "MinDate", DateTime.MinValue);
							__builder5.AddComponentParameter(245, "ReadOnly", !contactVehicle.CanWriteProperty(nameof(ContactVehicleModel.KMStateDate)));
							__builder5.AddComponentParameter(246, "Date", contactVehicle.KMStateDate);
							__builder5.AddComponentParameter(247, "DateChanged", EventCallback.Factory.Create<DateTime>(this, (__value) => contactVehicle.KMStateDate = __value));
							__builder5.AddComponentParameter(248, "DateExpression", (Expression<Func<DateTime>>)(() => contactVehicle.KMStateDate));
							__builder5.CloseComponent();
						}));
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(249, "\r\n\t\t\t\t");

						__builder4.OpenComponent<DxFormLayoutItem>(250);
						__builder4.AddComponentParameter(251, "Caption", contactVehicle.GetFriendlyName(nameof(ContactVehicleModel.TyreRimDimensionSummer)));
						__builder4.AddComponentParameter(252, "BeginRow", true);
						__builder4.AddComponentParameter(253, "ColSpanMd", 6);
						__builder4.AddAttribute(254, "ChildContent", (RenderFragment<object>)(context => __builder5 =>
						{
							__builder5.OpenComponent<DxSpinEdit<decimal?>>(255);
							// The spin step is half a unit, so the arrows move 16 to 16.5 to 17.
							// The cast makes the literal match the editor's `decimal?` type
							// parameter.
							__builder5.AddComponentParameter(256, "Increment", (decimal?)0.5m);
							// "N1" always shows one decimal place. Example: 16.5 displays as 16.5
							// and 17 as 17.0.
							__builder5.AddComponentParameter(257, "DisplayFormat", "N1");
							__builder5.AddComponentParameter(258, "ReadOnly", !contactVehicle.CanWriteProperty(nameof(ContactVehicleModel.TyreRimDimensionSummer)));
							__builder5.AddComponentParameter(259, "Value", contactVehicleBinder.TyreRimDimensionSummer);
							__builder5.AddComponentParameter(260, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, (__value) => contactVehicleBinder.TyreRimDimensionSummer = __value));
							__builder5.AddComponentParameter(261, "ValueExpression", (Expression<Func<decimal?>>)(() => contactVehicleBinder.TyreRimDimensionSummer));
							__builder5.CloseComponent();
						}));
						__builder4.CloseComponent();
						__builder4.AddMarkupContent(262, "\r\n\t\t\t\t");

						__builder4.OpenComponent<DxFormLayoutItem>(263);
						__builder4.AddComponentParameter(264, "Caption", contactVehicle.GetFriendlyName(nameof(ContactVehicleModel.TyreRimDimensionWinter)));
						__builder4.AddComponentParameter(265, "ColSpanMd", 6);
						__builder4.AddAttribute(266, "ChildContent", (RenderFragment<object>)(context => __builder5 =>
						{
							__builder5.OpenComponent<DxSpinEdit<decimal?>>(267);
							// Winter size uses the same half-unit step and the same `decimal?`
							// cast as the summer size.
							__builder5.AddComponentParameter(268, "Increment", (decimal?)0.5m);
							// Same one-decimal format as the summer size, so both tyre fields
							// display alike.
							__builder5.AddComponentParameter(269, "DisplayFormat", "N1");
							__builder5.AddComponentParameter(270, "ReadOnly", !contactVehicle.CanWriteProperty(nameof(ContactVehicleModel.TyreRimDimensionWinter)));
							__builder5.AddComponentParameter(271, "Value", contactVehicleBinder.TyreRimDimensionWinter);
							__builder5.AddComponentParameter(272, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, (__value) => contactVehicleBinder.TyreRimDimensionWinter = __value));
							__builder5.AddComponentParameter(273, "ValueExpression", (Expression<Func<decimal?>>)(() => contactVehicleBinder.TyreRimDimensionWinter));
							__builder5.CloseComponent();
						}));
						__builder4.CloseComponent();
					}));
					// Closes the second group; any new field for it must be added before this
					// call, with fresh sequence numbers.
					__builder3.CloseComponent();
				}));
				__builder2.CloseComponent();
			}));
			// Closes the `EditForm`, so the validator and both groups share one `EditContext`
			// around the record.
			__builder.CloseComponent();
		}
	}
}
