/*
 * Edits a vehicle workplace record inside a DevExpress form. The base class hands the bound record
 * to its view model each time parameters are set, supplies the drop-down helpers, and defines a
 * binder that exposes two numeric properties as int? for spin editors. The partial component
 * renders nothing until the view model has a model. It then builds an EditForm over that model
 * with a name box, a work source combo, two spin editors and two multi-select drop-downs for work
 * types and vehicle kinds. Each editor is read-only when the model denies writing its property,
 * and captions come from the model's friendly names.
 */
using AvalancheX;
using AvalancheX.Extensions;
using AvalancheX.WasmClient.Components;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using VECTONX.Library.GPD.Contact;
using VECTONX.ViewModels.GPD.Contact;
using AvalancheX.WasmClient.Components.Forms;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using BRATEREX.WebClient.Views;
using VECTONX.Library.Contact;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Contact.Components;

public class VehicleWorkPlaceEditBase : FormBase<VehicleWorkPlaceEditViewModel>
{
    #region Parameters

    [Parameter]
    public VECTONX.Library.GPD.Contact.VehicleWorkPlaceEdit VehicleWorkPlaceEdit { get; set; }

    #endregion Parameters

    protected override async Task OnParametersSetAsync()
    {
        ParameterMap parameters = new()
        {
            { nameof(VehicleWorkPlaceEdit), VehicleWorkPlaceEdit }
        };
        // This runs on every parameter set, not only the first, so the view model is initialized
        // again whenever the parent re-renders this component, even with the same record.
        await ViewModel.InitializeAsync(parameters);

        await base.OnParametersSetAsync();
    }

    #region ListBox

    /// <summary>
    /// Called from the list box inside either drop-down. The selection is copied into the drop-down
    /// box as an int[], and the drop-down's ValueChanged then casts that array back onto the model,
    /// so the value must stay an int[] for the cast to succeed.
    /// </summary>
    protected void ListBox_ValuesChanged(IEnumerable<int> values, IDropDownBox dropDownBox)
    {
        // BeginUpdate and EndUpdate wrap the assignment so the drop-down applies the new value as
        // a single update.
        dropDownBox.BeginUpdate();
        dropDownBox.Value = values.ToArray();
        dropDownBox.EndUpdate();
    }

    #endregion ListBox

    #region DropDown

    protected string VehicleKindDropDownBox_QueryDisplayText(DropDownBoxQueryDisplayTextContext e)
    {
        // Null, a value that is not an int[], or an empty array all show empty text. For example,
        // ids {3, 7} ask the view model for the names of those two vehicle kinds.
        return e.Value is int[] ids && ids.Length > 0 ? ViewModel.GetVehicleKindNames(ids) : string.Empty;
    }

    protected string WorkTypeDropDownBox_QueryDisplayText(DropDownBoxQueryDisplayTextContext e)
    {
        // Works the same way as the vehicle kind text, but resolves names from the work type list.
        return e.Value is int[] ids && ids.Length > 0 ? ViewModel.GetWorkTypeNames(ids) : string.Empty;
    }

    #endregion DropDown

    /// <summary>
    /// Wraps the record so spin editors, which bind to int?, can read and write MaxTyreDimension
    /// and ReservationWorkDaysDelay. Each getter and setter converts through ToNullable or ToValue
    /// on the record's own property.
    /// </summary>
    protected sealed class VehicleWorkPlaceEditBinder : BinderBase<VECTONX.Library.GPD.Contact.VehicleWorkPlaceEdit>
    {
        public VehicleWorkPlaceEditBinder(VECTONX.Library.GPD.Contact.VehicleWorkPlaceEdit source)
            : base(source)
        {
        }

        public int? MaxTyreDimension
        {
            get => Source.MaxTyreDimension.ToNullable();
            set => Source.MaxTyreDimension = value.ToValue();
        }

        public int? ReservationWorkDaysDelay
        {
            get => Source.ReservationWorkDaysDelay.ToNullable();
            set => Source.ReservationWorkDaysDelay = value.ToValue();
        }
    }
}

[Authorize]
public partial class VehicleWorkPlaceEdit : VehicleWorkPlaceEditBase
{
	/// <summary>
	/// These fields hold what BuildRenderTree last captured, because the nested render fragments
	/// run later and read these fields rather than the view model.
	/// </summary>
	private VECTONX.Library.GPD.Contact.VehicleWorkPlaceEdit obj;
	private VehicleWorkPlaceEditViewModel vm;
	/// <summary>
	/// Recreated on every render around the current model. Its two properties only forward to that
	/// model.
	/// </summary>
	private VehicleWorkPlaceEditBinder binder;
	private Func<string, string> fn;

	/// <summary>The workplace's form, once the view model holds it.</summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// While the view model has no model yet, the component renders nothing and the fields keep
		// their earlier values.
		if (ViewModel.Model is not { } model) return;
		vm = ViewModel;
		obj = model;
		binder = new VehicleWorkPlaceEditBinder(obj);
		fn = obj.GetFriendlyName;
		builder.OpenComponent<EditForm>(0);
		builder.AddComponentParameter(1, "Model", obj);
		// The layout is passed as a template that takes the EditContext, though the layout itself
		// does not use that context.
		builder.AddComponentParameter(2, "ChildContent", (RenderFragment<EditContext>)RenderFormLayout);
		builder.CloseComponent();
	}

	/// <summary>
	/// Sequence numbers are fixed literals per position, which Blazor's diffing relies on. Gaps
	/// such as 3 and 8 do no harm, but reusing one number for a different element would mismatch
	/// the diff.
	/// </summary>
	RenderFragment RenderFormLayout(EditContext EditFormContext) => builder =>
	{
		builder.OpenComponent<DxFormLayout>(4);
		builder.AddComponentParameter(5, "Data", obj);
		builder.AddAttribute(6, "ChildContent", (RenderFragment)(layoutBuilder =>
		{
			// Sits inside the EditForm so it picks up the form's EditContext.
			layoutBuilder.OpenComponent<NotifyDataErrorInfoValidator>(7);
			layoutBuilder.CloseComponent();

			layoutBuilder.OpenComponent<DxFormLayoutItem>(9);
			layoutBuilder.AddComponentParameter(10, "Caption", fn("Name"));
			layoutBuilder.AddComponentParameter(11, "ColSpanMd", 12);
			layoutBuilder.AddAttribute(12, "ChildContent", (RenderFragment<object>)(context => itemBuilder =>
			{
				itemBuilder.OpenComponent<DxTextBox>(13);
				// The editor is read-only whenever the model reports that Name cannot be written.
				// Every editor below repeats this check with its own property name.
				itemBuilder.AddComponentParameter(14, "ReadOnly", obj.CanWriteProperty("Name") == false);
				itemBuilder.AddComponentParameter(15, "Text", obj.Name);
				itemBuilder.AddComponentParameter(16, "TextChanged", EventCallback.Factory.Create<string>(this, (string __value) => obj.Name = __value));
				itemBuilder.AddComponentParameter(17, "TextExpression", (Expression<Func<string>>)(() => obj.Name));
				itemBuilder.CloseComponent();
			}));
			layoutBuilder.CloseComponent();

			layoutBuilder.OpenComponent<DxFormLayoutItem>(19);
			layoutBuilder.AddComponentParameter(20, "Caption", fn("IDWorkSourceType"));
			layoutBuilder.AddComponentParameter(21, "ColSpanMd", 6);
			// With ColSpanMd 6, BeginRow puts each half-width item on its own row instead of
			// pairing two per row.
			layoutBuilder.AddComponentParameter(22, "BeginRow", true);
			layoutBuilder.AddAttribute(23, "ChildContent", (RenderFragment<object>)(context => itemBuilder =>
			{
				itemBuilder.OpenComponent<DxComboBox<WorkSourceTypeEntry, int>>(24);
				itemBuilder.AddComponentParameter(25, "Data", vm.WorkSourceTypeDial);
				itemBuilder.AddComponentParameter(26, "TextFieldName", "Name");
				itemBuilder.AddComponentParameter(27, "ValueFieldName", "ID");
				itemBuilder.AddComponentParameter(28, "ReadOnly", obj.CanWriteProperty("IDWorkSourceType") == false);
				itemBuilder.AddComponentParameter(29, "Value", obj.IDWorkSourceType);
				itemBuilder.AddComponentParameter(30, "ValueChanged", EventCallback.Factory.Create<int>(this, (int __value) => obj.IDWorkSourceType = __value));
				itemBuilder.AddComponentParameter(31, "ValueExpression", (Expression<Func<int>>)(() => obj.IDWorkSourceType));
				itemBuilder.CloseComponent();
			}));
			layoutBuilder.CloseComponent();

			layoutBuilder.OpenComponent<DxFormLayoutItem>(33);
			layoutBuilder.AddComponentParameter(34, "Caption", fn("ReservationWorkDaysDelay"));
			layoutBuilder.AddComponentParameter(35, "ColSpanMd", 6);
			layoutBuilder.AddComponentParameter(36, "BeginRow", true);
			layoutBuilder.AddAttribute(37, "ChildContent", (RenderFragment<object>)(context => itemBuilder =>
			{
				itemBuilder.OpenComponent<DxSpinEdit<int?>>(38);
				itemBuilder.AddComponentParameter(39, "DisplayFormat", "N0");
				// MinValue 0 stops the spinner below zero, and N0 shows whole numbers with group
				// separators and no decimals.
				itemBuilder.AddComponentParameter(40, "MinValue", (int?)0);
				itemBuilder.AddComponentParameter(41, "ReadOnly", obj.CanWriteProperty("ReservationWorkDaysDelay") == false);
				// Bound through the binder rather than the model, so the editor sees an int?.
				// Clearing the editor passes null to the binder's setter, which hands it to
				// ToValue.
				itemBuilder.AddComponentParameter(42, "Value", binder.ReservationWorkDaysDelay);
				itemBuilder.AddComponentParameter(43, "ValueChanged", EventCallback.Factory.Create<int?>(this, (int? __value) => binder.ReservationWorkDaysDelay = __value));
				itemBuilder.AddComponentParameter(44, "ValueExpression", (Expression<Func<int?>>)(() => binder.ReservationWorkDaysDelay));
				itemBuilder.CloseComponent();
			}));
			layoutBuilder.CloseComponent();

			layoutBuilder.OpenComponent<DxFormLayoutItem>(46);
			layoutBuilder.AddComponentParameter(47, "Caption", fn("MaxTyreDimension"));
			layoutBuilder.AddComponentParameter(48, "ColSpanMd", 6);
			layoutBuilder.AddComponentParameter(49, "BeginRow", true);
			layoutBuilder.AddAttribute(50, "ChildContent", (RenderFragment<object>)(context => itemBuilder =>
			{
				itemBuilder.OpenComponent<DxSpinEdit<int?>>(51);
				itemBuilder.AddComponentParameter(52, "DisplayFormat", "N0");
				itemBuilder.AddComponentParameter(53, "MinValue", (int?)0);
				itemBuilder.AddComponentParameter(54, "ReadOnly", obj.CanWriteProperty("MaxTyreDimension") == false);
				itemBuilder.AddComponentParameter(55, "Value", binder.MaxTyreDimension);
				itemBuilder.AddComponentParameter(56, "ValueChanged", EventCallback.Factory.Create<int?>(this, (int? __value) => binder.MaxTyreDimension = __value));
				itemBuilder.AddComponentParameter(57, "ValueExpression", (Expression<Func<int?>>)(() => binder.MaxTyreDimension));
				itemBuilder.CloseComponent();
			}));
			layoutBuilder.CloseComponent();

			layoutBuilder.OpenComponent<DxFormLayoutItem>(59);
			layoutBuilder.AddComponentParameter(60, "Caption", fn("IDWorkTypeList"));
			layoutBuilder.AddComponentParameter(61, "ColSpanMd", 12);
			layoutBuilder.AddAttribute(62, "ChildContent", (RenderFragment<object>)(context => itemBuilder =>
			{
				itemBuilder.OpenComponent<DxDropDownBox>(63);
				// The drop-down's Value is the model's array of work type ids. Its ValueChanged
				// writes back with an int[] cast, which fails for a value of any other type.
				itemBuilder.AddComponentParameter(64, "Value", obj.IDWorkTypeList);
				itemBuilder.AddComponentParameter(65, "ValueExpression", (Expression<Func<object>>)(() => obj.IDWorkTypeList));
				itemBuilder.AddComponentParameter(66, "DropDownWidthMode", DropDownWidthMode.EditorWidth);
				itemBuilder.AddComponentParameter(67, "QueryDisplayText", new Func<DropDownBoxQueryDisplayTextContext, string>(WorkTypeDropDownBox_QueryDisplayText));
				itemBuilder.AddComponentParameter(68, "ValueChanged", EventCallback.Factory.Create<object>(this, (object value) => obj.IDWorkTypeList = (int[])value));
				itemBuilder.AddAttribute(69, "DropDownBodyTemplate", (RenderFragment<DropDownBoxTemplateContext>)(DropDownContext => bodyBuilder =>
				{
					bodyBuilder.OpenComponent<DxListBox<WorkTypeEntry, int>>(70);
					bodyBuilder.AddComponentParameter(71, "Data", vm.WorkTypeDial);
					bodyBuilder.AddComponentParameter(72, "TextFieldName", "Name");
					bodyBuilder.AddComponentParameter(73, "ValueFieldName", "ID");
					// The list box shows the drop-down's current Value rather than the model's
					// property, so it reflects what ListBox_ValuesChanged just put into the box.
					// The cast needs that value to be an int[] or null.
					bodyBuilder.AddComponentParameter(74, "Values", (int[])DropDownContext.DropDownBox.Value);
					// ValuesExpression still names the model property, so validation for the list
					// box is tied to IDWorkTypeList.
					bodyBuilder.AddComponentParameter(75, "ValuesExpression", (Expression<Func<IEnumerable<int>>>)(() => obj.IDWorkTypeList));
					bodyBuilder.AddComponentParameter(76, "ReadOnly", obj.CanWriteProperty("IDWorkTypeList") == false);
					bodyBuilder.AddComponentParameter(77, "SelectionMode", ListBoxSelectionMode.Multiple);
					bodyBuilder.AddComponentParameter(78, "SelectAllCheckBoxVisible", true);
					// A selection travels from the list box through ListBox_ValuesChanged into the
					// drop-down's Value, and from there through the drop-down's ValueChanged into
					// the model.
					bodyBuilder.AddComponentParameter(79, "ValuesChanged", EventCallback.Factory.Create<IEnumerable<int>>(this, (IEnumerable<int> values) => ListBox_ValuesChanged(values, DropDownContext.DropDownBox)));
					bodyBuilder.CloseComponent();
				}));
				itemBuilder.CloseComponent();
			}));
			layoutBuilder.CloseComponent();

			layoutBuilder.OpenComponent<DxFormLayoutItem>(81);
			layoutBuilder.AddComponentParameter(82, "Caption", fn("IDVehicleKindList"));
			layoutBuilder.AddComponentParameter(83, "ColSpanMd", 12);
			layoutBuilder.AddAttribute(84, "ChildContent", (RenderFragment<object>)(context => itemBuilder =>
			{
				// Mirrors the work type drop-down above, using IDVehicleKindList, the view model's
				// vehicle kind list and VehicleKindDropDownBox_QueryDisplayText.
				itemBuilder.OpenComponent<DxDropDownBox>(85);
				itemBuilder.AddComponentParameter(86, "Value", obj.IDVehicleKindList);
				itemBuilder.AddComponentParameter(87, "ValueExpression", (Expression<Func<object>>)(() => obj.IDVehicleKindList));
				itemBuilder.AddComponentParameter(88, "DropDownWidthMode", DropDownWidthMode.EditorWidth);
				itemBuilder.AddComponentParameter(89, "QueryDisplayText", new Func<DropDownBoxQueryDisplayTextContext, string>(VehicleKindDropDownBox_QueryDisplayText));
				itemBuilder.AddComponentParameter(90, "ValueChanged", EventCallback.Factory.Create<object>(this, (object value) => obj.IDVehicleKindList = (int[])value));
				itemBuilder.AddAttribute(91, "DropDownBodyTemplate", (RenderFragment<DropDownBoxTemplateContext>)(DropDownContext => bodyBuilder =>
				{
					bodyBuilder.OpenComponent<DxListBox<VehicleKindDialEntry, int>>(92);
					bodyBuilder.AddComponentParameter(93, "Data", vm.VehicleKindDial);
					bodyBuilder.AddComponentParameter(94, "TextFieldName", "Name");
					bodyBuilder.AddComponentParameter(95, "ValueFieldName", "ID");
					bodyBuilder.AddComponentParameter(96, "Values", (int[])DropDownContext.DropDownBox.Value);
					bodyBuilder.AddComponentParameter(97, "ValuesExpression", (Expression<Func<IEnumerable<int>>>)(() => obj.IDVehicleKindList));
					bodyBuilder.AddComponentParameter(98, "ReadOnly", obj.CanWriteProperty("IDVehicleKindList") == false);
					bodyBuilder.AddComponentParameter(99, "SelectionMode", ListBoxSelectionMode.Multiple);
					bodyBuilder.AddComponentParameter(100, "SelectAllCheckBoxVisible", true);
					bodyBuilder.AddComponentParameter(101, "ValuesChanged", EventCallback.Factory.Create<IEnumerable<int>>(this, (IEnumerable<int> values) => ListBox_ValuesChanged(values, DropDownContext.DropDownBox)));
					bodyBuilder.CloseComponent();
				}));
				itemBuilder.CloseComponent();
			}));
			layoutBuilder.CloseComponent();
		}));
		builder.CloseComponent();
	};
}
