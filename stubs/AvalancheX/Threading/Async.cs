// Stand-in for the AvalancheX framework: running continuations on the UI context of the form that started the work.
namespace AvalancheX.Threading;

public static class Async
{
	private static readonly AsyncLocal<SynchronizationContext> Context = new();

	/// <summary>Remembers the current UI context for the work started from here on (timers included).</summary>
	public static void CaptureContext()
	{
		if (SynchronizationContext.Current != null) Context.Value = SynchronizationContext.Current;
	}

	/// <summary>A scheduler on the current UI context, or on the one captured by the form that started the work.</summary>
	public static TaskScheduler SynchronizationContextTaskScheduler
	{
		get
		{
			var previous = SynchronizationContext.Current;
			var context = previous ?? Context.Value;
			if (context == null) return TaskScheduler.Default;
			SynchronizationContext.SetSynchronizationContext(context);
			try { return TaskScheduler.FromCurrentSynchronizationContext(); }
			finally { SynchronizationContext.SetSynchronizationContext(previous); }
		}
	}

	/// <summary>Reports a failure of the task instead of leaving it unobserved.</summary>
	public static Task HandleException(this Task task) =>
		task.ContinueWith(t => Console.Error.WriteLine(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
}
