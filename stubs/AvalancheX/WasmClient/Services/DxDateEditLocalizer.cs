// Stand-in for the AvalancheX framework's date-edit localizer: the stand-in date editor is the browser's own
// date picker, which the browser localizes, so there is nothing to do when a drop-down opens.
namespace AvalancheX.WasmClient.Services;

public class DxDateEditLocalizer
{
	public Task DropDownVisibleChanged(bool visible) => Task.CompletedTask;
}
