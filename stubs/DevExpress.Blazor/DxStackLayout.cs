// Stand-in for the DevExpress stack layout: a flex row of items, each with its length or the rest of the space.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace DevExpress.Blazor;

public class DxStackLayout : ComponentBase
{
	[Parameter] public string ItemSpacing { get; set; }
	[Parameter] public RenderFragment Items { get; set; }

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "dx-stacklayout d-flex");
		builder.AddAttribute(2, "style", ItemSpacing == null ? null : "gap:" + ItemSpacing);
		builder.AddContent(3, Items);
		builder.CloseElement();
	}
}

public class DxStackLayoutItem : ComponentBase
{
	/// <summary>The item's width; without it the item takes the rest of the row.</summary>
	[Parameter] public string Length { get; set; }
	[Parameter] public RenderFragment Template { get; set; }

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "style", Length == null ? "flex:1 1 0;min-width:0" : $"flex:0 0 {Length}");
		builder.AddContent(2, Template);
		builder.CloseElement();
	}
}
