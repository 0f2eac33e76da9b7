// Stand-in for the AvalancheX framework: the base of view models (model, busy state, commands).
using System.ComponentModel;
using System.Runtime.CompilerServices;

using AvalancheX.Client.Components;

namespace AvalancheX.Client;

/// <summary>Tells commands to read their state again.</summary>
public class CommandManager
{
	public event EventHandler RequerySuggested;
	public void InvalidateRequerySuggested() => RequerySuggested?.Invoke(this, EventArgs.Empty);
}

public abstract class ViewModelBase : INotifyPropertyChanged
{
	private bool _isBusy;

	public event PropertyChangedEventHandler PropertyChanged;
	public CommandManager CommandManager { get; } = new();

	public bool IsBusy
	{
		get => _isBusy;
		protected set { if (SetProperty(ref _isBusy, value)) CommandManager.InvalidateRequerySuggested(); }
	}

	public virtual Task InitializeAsync(ParameterMap parameters) => Task.CompletedTask;

	/// <summary>Initializes a view model that takes no parameters.</summary>
	public Task InitializeAsync() => InitializeAsync(new ParameterMap());

	/// <summary>A command that runs while the view model is marked busy and is disabled while it is busy.</summary>
	protected AsyncCommand CreateCommand(string name, Func<object, Task> execute, Func<object, bool> canExecute = null)
	{
		var command = new AsyncCommand(p => RunBusyAsync(() => execute(p)), p => !IsBusy && (canExecute?.Invoke(p) ?? true)) { Name = name };
		CommandManager.RequerySuggested += (_, _) => command.RaiseCanExecuteChanged();
		return command;
	}

	protected async Task RunBusyAsync(Func<Task> action)
	{
		IsBusy = true;
		try { await action(); }
		finally { IsBusy = false; }
	}

	/// <summary>Runs the action busy on the UI context of the form that started the work, also when a timer calls.</summary>
	protected Task RunBusyOnFormContextAsync(Func<Task> action) => Task.Factory.StartNew(() => RunBusyAsync(action),
		CancellationToken.None, TaskCreationOptions.None, AvalancheX.Threading.Async.SynchronizationContextTaskScheduler).Unwrap();

	protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
	{
		if (EqualityComparer<T>.Default.Equals(field, value)) return false;
		field = value;
		OnPropertyChanged(propertyName);
		return true;
	}

	protected void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}

public abstract class ViewModelBase<TModel> : ViewModelBase
{
	private TModel _model;
	public TModel Model { get => _model; set => SetProperty(ref _model, value); }
}
