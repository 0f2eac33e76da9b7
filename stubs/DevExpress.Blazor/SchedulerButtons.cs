// Stand-in for the DevExpress scheduler's form and tooltip buttons: small Bootstrap buttons that act on the scheduler they sit in.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace DevExpress.Blazor;

/// <summary>
/// Each button here is a Bootstrap button showing a Font Awesome icon from the classes the
/// subclasses set; DevExpress draws its scheduler buttons with its own markup and icons.
/// </summary>
public abstract class DxSchedulerButtonBase : ComponentBase
{
	[CascadingParameter] internal DxScheduler Scheduler { get; set; }

	private protected abstract string CssClass { get; }
	private protected abstract string IconCssClass { get; }
	private protected abstract string Title { get; }
	private protected virtual bool Enabled => true;
	private protected abstract Task ClickAsync();

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		if (Scheduler == null) return;
		builder.OpenElement(0, "button");
		builder.AddAttribute(1, "type", "button");
		builder.AddAttribute(2, "class", "btn btn-sm btn-light " + CssClass);
		builder.AddAttribute(3, "title", Title);
		builder.AddAttribute(4, "disabled", !Enabled);
		builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClickAsync));
		builder.OpenElement(6, "i");
		builder.AddAttribute(7, "class", IconCssClass);
		builder.CloseElement();
		builder.CloseElement();
	}
}

/// <summary>Writes the form's edits to the appointment and closes the form.</summary>
public class DxSchedulerSaveAppointmentChangesButton : DxSchedulerButtonBase
{
	private protected override string CssClass => "dx-scheduler-save text-primary";
	private protected override string IconCssClass => "fa-solid fa-floppy-disk fa-fw";
	private protected override string Title => "Save";
	private protected override Task ClickAsync() => Scheduler.SaveFormAsync();
}

/// <summary>Closes the form without writing its edits.</summary>
public class DxSchedulerDiscardAppointmentChangesButton : DxSchedulerButtonBase
{
	private protected override string CssClass => "dx-scheduler-discard ms-auto";
	private protected override string IconCssClass => "fa-solid fa-xmark fa-fw";
	private protected override string Title => "Discard";
	private protected override Task ClickAsync() => Scheduler.CloseFormAsync();
}

/// <summary>Opens the edit form of the tooltip's appointment.</summary>
public class DxSchedulerShowAppointmentCompactFormButton : DxSchedulerButtonBase
{
	private protected override string CssClass => "dx-scheduler-edit";
	private protected override string IconCssClass => "fa-solid fa-pen fa-fw";
	private protected override string Title => "Edit";
	private protected override bool Enabled => Scheduler.AllowEditAppointment;
	private protected override Task ClickAsync() => Scheduler.EditAsync(Scheduler.TooltipAppointment);
}

/// <summary>Deletes the tooltip's appointment.</summary>
public class DxSchedulerDeleteAppointmentButton : DxSchedulerButtonBase
{
	private protected override string CssClass => "dx-scheduler-delete";
	private protected override string IconCssClass => "fa-solid fa-trash-can fa-fw";
	private protected override string Title => "Delete";
	private protected override bool Enabled => Scheduler.AllowDeleteAppointment;
	private protected override Task ClickAsync() => Scheduler.RemoveAsync(Scheduler.TooltipAppointment);
}

/// <summary>Closes the tooltip.</summary>
public class DxSchedulerCloseAppointmentButton : DxSchedulerButtonBase
{
	private protected override string CssClass => "dx-scheduler-close ms-auto";
	private protected override string IconCssClass => "fa-solid fa-xmark fa-fw";
	private protected override string Title => "Close";
	private protected override Task ClickAsync() { Scheduler.CloseTooltip(); return Task.CompletedTask; }
}
