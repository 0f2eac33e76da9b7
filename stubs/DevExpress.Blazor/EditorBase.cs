// Stand-in for the DevExpress Blazor UI suite: what its editors share (edit form link, input mode).
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace DevExpress.Blazor;

public abstract class EditorBase : ComponentBase
{
	[CascadingParameter] protected EditContext EditContext { get; set; }
	[Parameter] public BindValueMode BindValueMode { get; set; }
	[Parameter] public bool? ShowValidationIcon { get; set; }

	/// <summary>The DOM event that commits typed text: every keystroke or leaving the field.</summary>
	protected string CommitEvent => BindValueMode == BindValueMode.OnInput ? "oninput" : "onchange";

	protected string InputCss(LambdaExpression expression) => "form-control" + Support.ValidationCss(EditContext, expression);

	protected async Task CommitAsync<T>(EventCallback<T> changed, T value, LambdaExpression expression)
	{
		await changed.InvokeAsync(value);
		Support.NotifyChanged(EditContext, expression);
	}
}
