/*
 * Lays out a page as a full-height flex column: an h4 header holding PageHeaderTemplate, then a
 * div holding PageContent that takes the remaining height and clips overflow.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BRATEREX.WebClient.Views;

/// <summary>The frame of a page: its header above, its content filling the rest of the page.</summary>
public class VECTONXPageContext : ComponentBase
{
	[Parameter] public RenderFragment PageHeaderTemplate { get; set; }
	[Parameter] public RenderFragment PageContent { get; set; }

	/// <summary>
	/// Sequence numbers are fixed literals so the renderer can match frames between renders; a null
	/// fragment adds no content.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "page-context d-flex flex-column h-100");
		builder.OpenElement(2, "h4");
		builder.AddAttribute(3, "class", "page-header mb-2");
		builder.AddContent(4, PageHeaderTemplate);
		builder.CloseElement();
		builder.OpenElement(5, "div");
		builder.AddAttribute(6, "class", "page-content flex-grow-1 overflow-hidden");
		builder.AddContent(7, PageContent);
		builder.CloseElement();
		builder.CloseElement();
	}
}
