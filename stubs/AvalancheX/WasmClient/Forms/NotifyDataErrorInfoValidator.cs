// Stand-in for the AvalancheX framework: puts the errors a model reports through INotifyDataErrorInfo into its edit form.
using System.ComponentModel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace AvalancheX.WasmClient.Components.Forms;

public class NotifyDataErrorInfoValidator : ComponentBase, IDisposable
{
	private ValidationMessageStore _messages;
	private INotifyDataErrorInfo _model;

	[CascadingParameter] private EditContext EditContext { get; set; }

	protected override void OnInitialized()
	{
		_messages = new ValidationMessageStore(EditContext);
		_model = EditContext.Model as INotifyDataErrorInfo;
		if (_model != null) _model.ErrorsChanged += OnErrorsChanged;
		EditContext.OnValidationRequested += OnValidationRequested;
		Fill();
	}

	private void OnErrorsChanged(object sender, DataErrorsChangedEventArgs e)
	{
		Fill();
		EditContext.NotifyValidationStateChanged();
	}

	private void OnValidationRequested(object sender, ValidationRequestedEventArgs e) => Fill();

	private void Fill()
	{
		_messages.Clear();
		if (_model == null) return;
		foreach (var property in _model.GetType().GetProperties())
		{
			var errors = _model.GetErrors(property.Name)?.Cast<object>().Select(e => e.ToString()).ToList();
			if (errors?.Count > 0) _messages.Add(new FieldIdentifier(_model, property.Name), errors);
		}
	}

	public void Dispose()
	{
		if (_model != null) _model.ErrorsChanged -= OnErrorsChanged;
		EditContext.OnValidationRequested -= OnValidationRequested;
	}
}
