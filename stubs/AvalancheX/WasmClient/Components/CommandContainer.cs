// Stand-in for the AvalancheX framework: draws its content again whenever its command's state changes.
using System.Windows.Input;
using Microsoft.AspNetCore.Components;

namespace AvalancheX.WasmClient.Components;

public class CommandContainer : ComponentBase, IDisposable
{
	private ICommand _subscribed;

	[Parameter] public ICommand Command { get; set; }
	[Parameter] public RenderFragment ChildContent { get; set; }

	protected override void OnParametersSet()
	{
		if (_subscribed == Command) return;
		if (_subscribed != null) _subscribed.CanExecuteChanged -= OnCanExecuteChanged;
		_subscribed = Command;
		if (_subscribed != null) _subscribed.CanExecuteChanged += OnCanExecuteChanged;
	}

	private void OnCanExecuteChanged(object sender, EventArgs e) => _ = InvokeAsync(StateHasChanged);

	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);

	public void Dispose()
	{
		if (_subscribed != null) _subscribed.CanExecuteChanged -= OnCanExecuteChanged;
	}
}
