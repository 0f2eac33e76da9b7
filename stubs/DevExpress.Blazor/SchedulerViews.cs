// Stand-in for the DevExpress scheduler views: each registers with its scheduler, in declaration order, and renders nothing itself.
using Microsoft.AspNetCore.Components;

namespace DevExpress.Blazor;

public abstract class DxSchedulerViewBase : ComponentBase, IDisposable
{
	[CascadingParameter] internal DxScheduler Scheduler { get; set; }
	private string snapshot;

	internal abstract SchedulerViewType ViewType { get; }
	/// <summary>The settings that change what the scheduler draws.</summary>
	internal virtual string Settings => string.Empty;

	protected override void OnInitialized() => Scheduler?.AddView(this);

	protected override void OnParametersSet()
	{
		// The scheduler drew with the former settings; it draws again when they changed.
		if (snapshot != null && snapshot != Settings) Scheduler?.ViewChanged();
		snapshot = Settings;
	}

	public void Dispose() => Scheduler?.RemoveView(this);
}

/// <summary>A view of days as columns of 30-minute slots.</summary>
public abstract class DxSchedulerTimeViewBase : DxSchedulerViewBase
{
	[Parameter] public bool ShowWorkTimeOnly { get; set; }
	[Parameter] public DxSchedulerTimeSpanRange WorkTime { get; set; } = new(TimeSpan.FromHours(9), TimeSpan.FromHours(18));
	[Parameter] public RenderFragment<SchedulerAppointmentView> VerticalAppointmentTemplate { get; set; }

	internal override string Settings => $"{ShowWorkTimeOnly}|{WorkTime}";

	/// <summary>The shown part of each day, whole slots only.</summary>
	internal (TimeSpan From, TimeSpan To) VisibleTime => ShowWorkTimeOnly && WorkTime != null && WorkTime.End > WorkTime.Start
		? (TimeSpan.FromMinutes(Math.Floor(WorkTime.Start.TotalMinutes / 30) * 30), TimeSpan.FromMinutes(Math.Min(24 * 60, Math.Ceiling(WorkTime.End.TotalMinutes / 30) * 30)))
		: (TimeSpan.Zero, TimeSpan.FromDays(1));
}

public class DxSchedulerDayView : DxSchedulerTimeViewBase
{
	internal override SchedulerViewType ViewType => SchedulerViewType.Day;
}

public class DxSchedulerWeekView : DxSchedulerTimeViewBase
{
	internal override SchedulerViewType ViewType => SchedulerViewType.Week;
}

public class DxSchedulerMonthView : DxSchedulerViewBase
{
	[Parameter] public RenderFragment<SchedulerAppointmentView> HorizontalAppointmentTemplate { get; set; }
	internal override SchedulerViewType ViewType => SchedulerViewType.Month;
}
