// Stand-in for the DevExpress form layout: Bootstrap rows of captioned items, grouped in cards, on a 12-column grid.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace DevExpress.Blazor;

public class DxFormLayout : ComponentBase
{
	[Parameter] public object Data { get; set; }
	[Parameter] public string CssClass { get; set; }
	[Parameter] public RenderFragment ChildContent { get; set; }

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "dx-formlayout row g-2 mb-2 " + CssClass);
		builder.OpenComponent<CascadingValue<DxFormLayout>>(2);
		builder.AddComponentParameter(3, "Value", this);
		builder.AddComponentParameter(4, "ChildContent", ChildContent);
		builder.CloseComponent();
		builder.CloseElement();
	}
}

public class DxFormLayoutGroup : ComponentBase
{
	[Parameter] public string Caption { get; set; }
	[Parameter] public int ColSpanMd { get; set; } = 12;
	[Parameter] public RenderFragment ChildContent { get; set; }

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", $"col-md-{ColSpanMd}");
		builder.OpenElement(2, "fieldset");
		builder.AddAttribute(3, "class", "dx-formlayout-group border rounded p-2 h-100");
		if (!string.IsNullOrEmpty(Caption))
		{
			builder.OpenElement(4, "legend");
			builder.AddAttribute(5, "class", "fs-6 fw-semibold float-none w-auto px-1 mb-0");
			builder.AddContent(6, Caption);
			builder.CloseElement();
		}
		builder.OpenElement(7, "div");
		builder.AddAttribute(8, "class", "row g-2");
		builder.AddContent(9, ChildContent);
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
	}
}

/// <summary>A captioned cell: its template, its content, or, given only Field, a text box for that property of the layout's Data.</summary>
public class DxFormLayoutItem : ComponentBase
{
	[CascadingParameter] private DxFormLayout Layout { get; set; }
	[Parameter] public string Caption { get; set; }
	[Parameter] public int ColSpanMd { get; set; } = 6;
	[Parameter] public bool BeginRow { get; set; }
	[Parameter] public string Field { get; set; }
	[Parameter] public bool ReadOnly { get; set; }
	[Parameter] public string CssClass { get; set; }
	[Parameter] public string CaptionCssClass { get; set; }
	[Parameter] public bool Visible { get; set; } = true;
	[Parameter] public RenderFragment<object> Template { get; set; }
	[Parameter] public RenderFragment<object> ChildContent { get; set; }

	/// <summary>
	/// Given only Field, this stub always draws a DxTextBox, read-only unless the property is a
	/// writable string. DevExpress instead picks an editor by the field's type, such as a spin
	/// editor for numbers or a check box for bool.
	/// </summary>
	private RenderFragment FieldEditor => builder =>
	{
		var data = Layout?.Data;
		var property = data?.GetType().GetProperty(Field);
		builder.OpenComponent<DxTextBox>(0);
		builder.AddComponentParameter(1, nameof(DxTextBox.Text), property?.GetValue(data)?.ToString());
		builder.AddComponentParameter(2, nameof(DxTextBox.ReadOnly), ReadOnly || property?.PropertyType != typeof(string) || !property.CanWrite);
		builder.AddComponentParameter(3, nameof(DxTextBox.TextChanged), EventCallback.Factory.Create<string>(this, text => property?.SetValue(data, text)));
		builder.CloseComponent();
	};

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		if (!Visible) return;
		if (BeginRow)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "w-100 m-0");
			builder.CloseElement();
		}
		builder.OpenElement(2, "div");
		builder.AddAttribute(3, "class", $"dx-formlayout-item col-md-{ColSpanMd} {CssClass}");
		if (!string.IsNullOrEmpty(Caption))
		{
			builder.OpenElement(4, "label");
			builder.AddAttribute(5, "class", "form-label small mb-0 " + CaptionCssClass);
			builder.AddContent(6, Caption);
			builder.CloseElement();
		}
		builder.AddContent(7, Template?.Invoke(null) ?? ChildContent?.Invoke(null) ?? (Field != null ? FieldEditor : null));
		builder.CloseElement();
	}
}
