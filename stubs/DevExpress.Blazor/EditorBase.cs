// Stand-in for the DevExpress Blazor UI suite: what its editors share (edit form link, read-only, input mode,
// placeholder, editor buttons, extra attributes for the input).
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace DevExpress.Blazor;

public abstract class EditorBase : ComponentBase
{
	[CascadingParameter] protected EditContext EditContext { get; set; }
	[Parameter] public BindValueMode BindValueMode { get; set; }
	[Parameter] public bool? ShowValidationIcon { get; set; }
	[Parameter] public bool ReadOnly { get; set; }
	[Parameter] public string NullText { get; set; }
	[Parameter] public string CssClass { get; set; }
	[Parameter] public RenderFragment Buttons { get; set; }
	[Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

	/// <summary>The DOM event that commits typed text: every keystroke or leaving the field.</summary>
	protected string CommitEvent => BindValueMode == BindValueMode.OnInput ? "oninput" : "onchange";

	protected string InputCss(LambdaExpression expression) => "form-control" + Support.ValidationCss(EditContext, expression);

	/// <summary>The caller's extra attributes with the editor's own commit handler.</summary>
	protected Dictionary<string, object> InputAttributes(Func<ChangeEventArgs, Task> commit)
	{
		var attributes = new Dictionary<string, object>(AdditionalAttributes ?? new());
		attributes[CommitEvent] = EventCallback.Factory.Create(this, commit);
		return attributes;
	}

	protected async Task CommitAsync<T>(EventCallback<T> changed, T value, LambdaExpression expression)
	{
		await changed.InvokeAsync(value);
		Support.NotifyChanged(EditContext, expression);
	}
}
