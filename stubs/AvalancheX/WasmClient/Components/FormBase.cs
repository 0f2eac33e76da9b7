// Stand-in for the AvalancheX framework: the base of forms; a form opened by the view service shows its Text,
// Accept and Cancel buttons in the dialog host, and Accept closes it with Result.
using System.ComponentModel;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace AvalancheX.WasmClient.Components;

public abstract class FormBase : ComponentBase
{
	private string _text;
	private bool _isAcceptButtonVisible = true, _isAcceptButtonEnabled = true, _isCancelButtonVisible = true;

	/// <summary>The dialog or page frame that hosts this form, if any.</summary>
	[CascadingParameter] public FormHost Host { get; set; }

	public object Result { get; set; }
	public string Text { get => _text; set => Set(ref _text, value); }
	public bool IsAcceptButtonVisible { get => _isAcceptButtonVisible; set => Set(ref _isAcceptButtonVisible, value); }
	public bool IsAcceptButtonEnabled { get => _isAcceptButtonEnabled; set => Set(ref _isAcceptButtonEnabled, value); }
	public bool IsCancelButtonVisible { get => _isCancelButtonVisible; set => Set(ref _isCancelButtonVisible, value); }
	public string AcceptButtonIconCssClass { get; set; } = "fa-solid fa-check";
	public string CancelButtonIconCssClass { get; set; } = "fa-solid fa-xmark";
	public string CancelButtonText { get; set; } = Properties.Resources.Cancel;
	/// <summary>Whether the form's work is running (its view model is busy).</summary>
	public BusyHandler BusyHandler { get; } = new();
	/// <summary>Reports failures of the form's work to the user.</summary>
	public ExceptionHandler ExceptionHandler { get; } = new();

	public override Task SetParametersAsync(ParameterView parameters)
	{
		// Work the form starts later (timers included) can come back to the form's context.
		AvalancheX.Threading.Async.CaptureContext();
		parameters.SetParameterProperties(this);
		Host?.Attach(this);
		return base.SetParametersAsync(parameters);
	}

	/// <summary>Runs when Accept is pressed; true closes the dialog with Result.</summary>
	public virtual Task<bool> OnAcceptButtonClickAsync() => Task.FromResult(true);

	private void Set<T>(ref T field, T value)
	{
		if (EqualityComparer<T>.Default.Equals(field, value)) return;
		field = value;
		Host?.Refresh();
	}
}

/// <summary>A form over a view model taken from DI; the form draws again when the view model changes.</summary>
public abstract class FormBase<TViewModel> : FormBase where TViewModel : INotifyPropertyChanged
{
	private TViewModel _viewModel;

	[Inject] private IServiceProvider Services { get; set; }

	protected FormBase() => BusyHandler.Source = () => ViewModel is AvalancheX.Client.ViewModelBase { IsBusy: true };

	public TViewModel ViewModel
	{
		get
		{
			if (_viewModel == null)
			{
				_viewModel = Services.GetRequiredService<TViewModel>();
				_viewModel.PropertyChanged += (sender, e) =>
				{
					OnViewModelPropertyChanged(sender, e);
					_ = InvokeAsync(StateHasChanged);
				};
			}
			return _viewModel;
		}
	}

	protected virtual void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e) { }
}

public sealed class ExceptionHandler
{
	public void HandleException(Exception exception) =>
		_ = AvalancheX.Client.Components.MessageSupport.AddMessageAsync(AvalancheX.Client.Components.MessageType.Error, exception.Message);
}

public sealed class BusyHandler
{
	internal Func<bool> Source { get; set; }
	public bool IsBusy => Source?.Invoke() == true;
}

/// <summary>Wraps an object so editors can bind converted views of its properties.</summary>
public abstract class BinderBase<T>
{
	protected BinderBase(T source) => Source = source;
	protected T Source { get; }
}
