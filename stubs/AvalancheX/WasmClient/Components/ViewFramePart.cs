// Stand-in for the AvalancheX framework: a part of a dialog frame that draws again on its own.
using Microsoft.AspNetCore.Components;

namespace AvalancheX.WasmClient.Components;

public class ViewFramePart : ComponentBase
{
	[Parameter] public RenderFragment ChildContent { get; set; }
	internal void Refresh() => _ = InvokeAsync(StateHasChanged);
	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
}
