// Stand-in for the AvalancheX framework: what hosts a form (a dialog or a routed page) and shows its buttons.
using Microsoft.AspNetCore.Components;

namespace AvalancheX.WasmClient.Components;

public abstract class FormHost : ComponentBase
{
	/// <summary>The hosted form: the outermost form in the host's content, the first that attaches.</summary>
	protected FormBase Form { get; private set; }

	internal void Attach(FormBase form)
	{
		if (Form != null) return;
		Form = form;
		Refresh();
	}

	/// <summary>Forgets the hosted form, so the next form to attach is hosted.</summary>
	protected void Detach() => Form = null;

	/// <summary>Draws the title and the buttons again after the form changed them.</summary>
	public abstract void Refresh();
}
