// Stand-in for the DevExpress form layout: Bootstrap rows of captioned items, grouped in cards, on a 12-column grid.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace DevExpress.Blazor;

public class DxFormLayout : ComponentBase
{
	[Parameter] public object Data { get; set; }
	[Parameter] public RenderFragment ChildContent { get; set; }

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "dx-formlayout row g-2 mb-2");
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

public class DxFormLayoutItem : ComponentBase
{
	[Parameter] public string Caption { get; set; }
	[Parameter] public int ColSpanMd { get; set; } = 6;
	[Parameter] public bool BeginRow { get; set; }
	[Parameter] public RenderFragment<object> ChildContent { get; set; }

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		if (BeginRow)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "w-100 m-0");
			builder.CloseElement();
		}
		builder.OpenElement(2, "div");
		builder.AddAttribute(3, "class", $"dx-formlayout-item col-md-{ColSpanMd}");
		if (!string.IsNullOrEmpty(Caption))
		{
			builder.OpenElement(4, "label");
			builder.AddAttribute(5, "class", "form-label small mb-0");
			builder.AddContent(6, Caption);
			builder.CloseElement();
		}
		builder.AddContent(7, ChildContent?.Invoke(null));
		builder.CloseElement();
	}
}
