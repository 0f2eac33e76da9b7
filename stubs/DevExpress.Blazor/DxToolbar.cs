// Stand-in for the DevExpress toolbar: a Bootstrap button row; an item is a button or its own template.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace DevExpress.Blazor;

/// <summary>What a toolbar item hands its template.</summary>
public interface IToolbarItemInfo
{
	string Text { get; }
}

public class DxToolbar : ComponentBase
{
	/// <summary>
	/// The stub takes ItemRenderStyleMode and SizeMode but never reads them, so every item renders
	/// the same, while the DevExpress toolbar uses both to style and size its items.
	/// </summary>
	[Parameter] public ToolbarRenderStyleMode ItemRenderStyleMode { get; set; }
	[Parameter] public SizeMode? SizeMode { get; set; }
	[Parameter] public RenderFragment Items { get; set; }

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "dx-toolbar d-flex flex-wrap gap-1 align-items-center");
		builder.AddContent(2, Items);
		builder.CloseElement();
	}
}

public class DxToolbarItem : ComponentBase, IToolbarItemInfo
{
	[Parameter] public string Text { get; set; }
	[Parameter] public string IconCssClass { get; set; }
	[Parameter] public string CssClass { get; set; }
	[Parameter] public string Tooltip { get; set; }
	[Parameter] public bool Enabled { get; set; } = true;
	[Parameter] public bool BeginGroup { get; set; }
	/// <summary>A toggle item that is on.</summary>
	[Parameter] public bool Checked { get; set; }
	[Parameter] public ToolbarItemAlignment Alignment { get; set; }
	[Parameter] public EventCallback<ToolbarItemClickEventArgs> Click { get; set; }
	[Parameter] public RenderFragment<IToolbarItemInfo> Template { get; set; }

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "dx-toolbar-item d-flex align-items-center"
			+ (BeginGroup ? " border-start ps-2 ms-1" : null) + (Alignment == ToolbarItemAlignment.Right ? " ms-auto" : null));
		if (Template != null)
		{
			builder.AddContent(2, Template(this));
		}
		else
		{
			builder.OpenElement(3, "button");
			builder.AddAttribute(4, "type", "button");
			builder.AddAttribute(5, "class", "btn btn-sm btn-outline-secondary " + (Checked ? "active " : null) + CssClass);
			builder.AddAttribute(6, "disabled", !Enabled);
			builder.AddAttribute(7, "title", Tooltip ?? Text);
			builder.AddAttribute(8, "onclick", EventCallback.Factory.Create(this, () => Click.InvokeAsync(new ToolbarItemClickEventArgs())));
			if (!string.IsNullOrEmpty(IconCssClass))
			{
				builder.OpenElement(9, "i");
				builder.AddAttribute(10, "class", IconCssClass + (string.IsNullOrEmpty(Text) ? null : " me-1"));
				builder.CloseElement();
			}
			builder.AddContent(11, Text);
			builder.CloseElement();
		}
		builder.CloseElement();
	}
}
