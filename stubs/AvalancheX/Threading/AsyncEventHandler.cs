// Stand-in for the AvalancheX framework: an event whose handlers are awaited.
namespace AvalancheX.Threading;

public delegate Task AsyncEventHandler(object sender, EventArgs e);

public static class AsyncEventHandlerExtensions
{
	/// <summary>Runs the handlers one after another and waits for each.</summary>
	public static async Task InvokeAsync(this AsyncEventHandler handler, object sender, EventArgs e)
	{
		if (handler == null) return;
		foreach (AsyncEventHandler h in handler.GetInvocationList()) await h(sender, e);
	}
}
