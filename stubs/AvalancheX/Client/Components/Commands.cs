// Stand-in for the AvalancheX framework: commands a view exposes and buttons run.
using System.Windows.Input;

namespace AvalancheX.Client.Components;

public abstract class CommandBase : ICommand
{
	public string Name { get; set; }
	public event EventHandler CanExecuteChanged;

	public bool CanExecute() => CanExecute(null);
	public abstract bool CanExecute(object parameter);
	public Task ExecuteAsync() => ExecuteAsync(null);
	public abstract Task ExecuteAsync(object parameter);
	public void Execute() => Execute(null);
	public void Execute(object parameter) => _ = ExecuteAsync(parameter);

	public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
}

/// <summary>A command running an asynchronous action; it cannot run again until the running one ends.</summary>
public class AsyncCommand : CommandBase
{
	private readonly Func<object, Task> _execute;
	private readonly Func<object, bool> _canExecute;
	private bool _running;

	public AsyncCommand(Func<Task> execute, Func<bool> canExecute = null)
		: this(_ => execute(), canExecute == null ? null : _ => canExecute()) { }

	public AsyncCommand(Func<object, Task> execute, Func<object, bool> canExecute = null)
	{
		_execute = execute;
		_canExecute = canExecute;
	}

	public override bool CanExecute(object parameter) => !_running && (_canExecute?.Invoke(parameter) ?? true);

	public override async Task ExecuteAsync(object parameter)
	{
		if (!CanExecute(parameter)) return;
		_running = true;
		RaiseCanExecuteChanged();
		try
		{
			await _execute(parameter);
		}
		finally
		{
			_running = false;
			RaiseCanExecuteChanged();
		}
	}
}
