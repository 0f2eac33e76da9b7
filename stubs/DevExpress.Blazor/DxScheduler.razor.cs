// Stand-in for the DevExpress scheduler: its parameters, events and the state of its views, selection, tooltip and edit form;
// creating (double-click on a slot), editing (form), moving (drag and drop) and deleting appointments of its data storage.
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace DevExpress.Blazor;

public partial class DxScheduler
{
	[Parameter] public DxSchedulerDataStorage DataStorage { get; set; }
	[Parameter] public bool AllowCreateAppointment { get; set; } = true;
	[Parameter] public bool AllowDeleteAppointment { get; set; } = true;
	[Parameter] public bool AllowEditAppointment { get; set; } = true;
	/// <summary>The stand-in always shows the edit form.</summary>
	[Parameter] public SchedulerAppointmentFormMode AppointmentFormMode { get; set; }
	[Parameter] public string CssClass { get; set; }
	[Parameter] public DayOfWeek FirstDayOfWeek { get; set; } = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
	[Parameter] public SchedulerGroupType GroupType { get; set; } = SchedulerGroupType.Date;
	[Parameter] public DxSchedulerAppointmentItem SelectedAppointment { get; set; }
	[Parameter] public EventCallback<DxSchedulerAppointmentItem> SelectedAppointmentChanged { get; set; }
	/// <summary>Set by the caller to show a date; read back, the date shown.</summary>
	[Parameter] public DateTime StartDate { get; set; }
	[Parameter] public EventCallback<DateTime> StartDateChanged { get; set; }
	[Parameter] public EventCallback<SchedulerViewType> ActiveViewTypeChanged { get; set; }
	[Parameter] public EventCallback<SchedulerAppointmentOperationEventArgs> AppointmentInserting { get; set; }
	[Parameter] public EventCallback<DxSchedulerAppointmentItem> AppointmentInserted { get; set; }
	[Parameter] public EventCallback<SchedulerAppointmentOperationEventArgs> AppointmentUpdating { get; set; }
	[Parameter] public EventCallback<DxSchedulerAppointmentItem> AppointmentUpdated { get; set; }
	[Parameter] public EventCallback<SchedulerAppointmentOperationEventArgs> AppointmentRemoving { get; set; }
	[Parameter] public EventCallback<DxSchedulerAppointmentItem> AppointmentRemoved { get; set; }
	[Parameter] public EventCallback<SchedulerAppointmentFormEventArgs> AppointmentFormShowing { get; set; }
	[Parameter] public EventCallback<SchedulerAppointmentFormClosingEventArgs> AppointmentFormClosing { get; set; }
	[Parameter] public RenderFragment Views { get; set; }
	[Parameter] public RenderFragment<SchedulerAppointmentFormInfo> AppointmentFormHeaderTemplate { get; set; }
	[Parameter] public RenderFragment<SchedulerAppointmentFormInfo> AppointmentFormLayout { get; set; }
	[Parameter] public RenderFragment<SchedulerAppointmentTooltipInfo> AppointmentTooltipHeaderTemplate { get; set; }
	[Parameter] public RenderFragment<SchedulerAppointmentTooltipInfo> AppointmentTooltipTemplate { get; set; }

	public SchedulerViewType ActiveViewType => activeView?.ViewType ?? SchedulerViewType.Day;

	private static readonly TimeSpan SlotLength = TimeSpan.FromMinutes(30);
	private const int SlotHeight = 24;

	private sealed record FormState(SchedulerAppointmentFormInfo Info, string Title, bool IsNew);
	private sealed record TooltipState(DxSchedulerAppointmentItem Item, double X, double Y);
	private sealed record Segment(DxSchedulerAppointmentItem Item, DateTime Start, DateTime End)
	{
		public int Lane, Lanes = 1;
	}

	private readonly List<DxSchedulerViewBase> views = new();
	private DxSchedulerViewBase activeView;
	private DateTime current, lastStartDate;
	private bool initialized;
	private DxSchedulerAppointmentItem selected, lastSelectedAppointment, dragged;
	private TooltipState tooltip;
	private FormState form;

	internal DxSchedulerAppointmentItem TooltipAppointment => tooltip?.Item;

	internal void AddView(DxSchedulerViewBase view) { views.Add(view); activeView ??= view; StateHasChanged(); }
	internal void RemoveView(DxSchedulerViewBase view) { views.Remove(view); if (activeView == view) activeView = views.FirstOrDefault(); StateHasChanged(); }
	internal void ViewChanged() => StateHasChanged();

	protected override void OnParametersSet()
	{
		// The caller's values are taken when they change; in between the scheduler keeps its own date and selection.
		if (!initialized || StartDate != lastStartDate) current = StartDate == default ? DateTime.Today : StartDate.Date;
		lastStartDate = StartDate;
		StartDate = current;
		if (!initialized || !ReferenceEquals(SelectedAppointment, lastSelectedAppointment)) selected = SelectedAppointment;
		lastSelectedAppointment = SelectedAppointment;
		initialized = true;
	}

	private IReadOnlyList<DxSchedulerAppointmentItem> Appointments => DataStorage?.Appointments ?? [];

	private bool IsSelected(DxSchedulerAppointmentItem item) =>
		selected != null && (ReferenceEquals(selected, item) || selected.Id != null && SchedulerData.KeyEquals(selected.Id, item.Id));

	private DateTime WeekStart(DateTime date) => date.Date.AddDays(-((7 + (int)date.DayOfWeek - (int)FirstDayOfWeek) % 7));

	private IReadOnlyList<DateTime> VisibleDays => ActiveViewType switch
	{
		SchedulerViewType.Week => Enumerable.Range(0, 7).Select(i => WeekStart(current).AddDays(i)).ToList(),
		SchedulerViewType.Month => Enumerable.Range(0, 42).Select(i => WeekStart(new DateTime(current.Year, current.Month, 1)).AddDays(i))
			.TakeWhile((d, i) => i % 7 != 0 || d <= new DateTime(current.Year, current.Month, 1).AddMonths(1).AddDays(-1)).ToList(),
		_ => [current],
	};

	private string Caption => ActiveViewType switch
	{
		SchedulerViewType.Week => $"{WeekStart(current):d} – {WeekStart(current).AddDays(6):d}",
		SchedulerViewType.Month => current.ToString("Y", CultureInfo.CurrentCulture),
		_ => current.ToString("D", CultureInfo.CurrentCulture),
	};

	/// <summary>The (day, resource) columns: resources under each date, dates under each resource, or days only.</summary>
	private List<(DateTime Day, DxSchedulerResourceItem Resource)> Columns(IReadOnlyList<DateTime> days)
	{
		var resources = GroupType == SchedulerGroupType.None ? [] : DataStorage?.Resources ?? [];
		if (resources.Count == 0) return days.Select(d => (d, (DxSchedulerResourceItem)null)).ToList();
		return GroupType == SchedulerGroupType.Resource
			? resources.SelectMany(r => days.Select(d => (d, r))).ToList()
			: days.SelectMany(d => resources.Select(r => (d, r))).ToList();
	}

	/// <summary>Runs of equal neighbouring keys, for the merged header cells.</summary>
	private static IEnumerable<(T Key, int Span)> Runs<T>(IEnumerable<T> keys)
	{
		var runs = new List<(T Key, int Span)>();
		foreach (var key in keys)
			if (runs.Count > 0 && Equals(runs[^1].Key, key)) runs[^1] = (key, runs[^1].Span + 1);
			else runs.Add((key, 1));
		return runs;
	}

	/// <summary>The parts of the appointments within [from, to) on a resource, side by side where they overlap.</summary>
	private List<Segment> Segments(DateTime from, DateTime to, DxSchedulerResourceItem resource)
	{
		var segments = Appointments
			.Where(a => resource == null || SchedulerData.KeyEquals(a.ResourceId, resource.Id))
			.Select(a => new Segment(a, a.Start < from ? from : a.Start, Max(a.End, a.Start + TimeSpan.FromMinutes(15)) > to ? to : Max(a.End, a.Start + TimeSpan.FromMinutes(15))))
			.Where(s => s.Start < s.End && s.Start < to && s.End > from)
			.OrderBy(s => s.Start).ThenByDescending(s => s.End).ToList();
		var laneEnds = new List<DateTime>();
		var cluster = new List<Segment>();
		var clusterEnd = DateTime.MinValue;
		foreach (var segment in segments.Append(null))
		{
			if (segment == null || segment.Start >= clusterEnd)
			{
				cluster.ForEach(s => s.Lanes = laneEnds.Count);
				cluster.Clear();
				laneEnds.Clear();
				if (segment == null) break;
			}
			segment.Lane = laneEnds.FindIndex(end => end <= segment.Start);
			if (segment.Lane < 0) { segment.Lane = laneEnds.Count; laneEnds.Add(segment.End); }
			else laneEnds[segment.Lane] = segment.End;
			cluster.Add(segment);
			clusterEnd = Max(clusterEnd, segment.End);
		}
		return segments;
	}

	private static DateTime Max(DateTime a, DateTime b) => a > b ? a : b;

	private SchedulerAppointmentView ViewContext(DxSchedulerAppointmentItem item) => new()
	{
		Appointment = item,
		Label = DataStorage?.GetLabelItemById(item.LabelId) ?? DxSchedulerAppointmentLabelItem.None,
		Status = new DxSchedulerAppointmentStatusItem(item.StatusId),
	};

	private string LabelStyle(DxSchedulerAppointmentItem item)
	{
		var color = DataStorage?.GetLabelItemById(item.LabelId)?.Color ?? System.Drawing.Color.Empty;
		return color.IsEmpty ? null : $"border-left:4px solid #{color.R:x2}{color.G:x2}{color.B:x2};background-color:#{color.R:x2}{color.G:x2}{color.B:x2}40;";
	}

	// Navigation and views

	private async Task SetViewAsync(DxSchedulerViewBase view)
	{
		if (view == activeView) return;
		activeView = view;
		tooltip = null;
		await ActiveViewTypeChanged.InvokeAsync(view.ViewType);
	}

	private Task NavigateAsync(int step) => SetStartDateAsync(ActiveViewType switch
	{
		SchedulerViewType.Week => WeekStart(current).AddDays(7 * step),
		SchedulerViewType.Month => new DateTime(current.Year, current.Month, 1).AddMonths(step),
		_ => current.AddDays(step),
	});

	private Task OnDateInputAsync(ChangeEventArgs e) =>
		DateTime.TryParseExact(e.Value?.ToString(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? SetStartDateAsync(date) : Task.CompletedTask;

	private async Task SetStartDateAsync(DateTime date)
	{
		StartDate = current = date.Date;
		tooltip = null;
		await StartDateChanged.InvokeAsync(current);
	}

	// Selection and tooltip

	/// <summary>Selects the item (null: none) and tells the caller. The caller may then set AllowEditAppointment and
	/// AllowDeleteAppointment for it; they arrive with its next render, which in a browser comes before the double-click,
	/// drop or key press that follows the click or drag start that selected.</summary>
	private async Task SelectAsync(DxSchedulerAppointmentItem item)
	{
		if (item == null ? selected == null : IsSelected(item)) return;
		selected = item;
		await SelectedAppointmentChanged.InvokeAsync(item);
	}

	private async Task OnAppointmentClickAsync(DxSchedulerAppointmentItem item, MouseEventArgs e)
	{
		tooltip = new TooltipState(item, e.ClientX, e.ClientY);
		await SelectAsync(item);
		item.IsEditable = AllowEditAppointment;
	}

	private async Task OnSlotClickAsync()
	{
		tooltip = null;
		await SelectAsync(null);
	}

	internal void CloseTooltip()
	{
		tooltip = null;
		StateHasChanged();
	}

	private Task OnAppointmentKeyDownAsync(DxSchedulerAppointmentItem item, KeyboardEventArgs e) =>
		e.Key == "Delete" && IsSelected(item) ? RemoveAsync(item) : Task.CompletedTask;

	// Creating and editing

	private async Task CreateAsync(DateTime start, DxSchedulerResourceItem resource)
	{
		tooltip = null;
		await SelectAsync(null);
		if (!AllowCreateAppointment || DataStorage?.CreateItem() is not { } item) return;
		item.Start = start;
		item.End = start + SlotLength;
		if (resource != null) item.ResourceId = resource.Id;
		var e = new SchedulerAppointmentOperationEventArgs { Appointment = item };
		await AppointmentInserting.InvokeAsync(e);
		if (!e.Cancel) await ShowFormAsync(item, true);
	}

	/// <summary>Opens the edit form of an appointment when editing is allowed for it.</summary>
	internal async Task EditAsync(DxSchedulerAppointmentItem item)
	{
		if (item == null) return;
		await SelectAsync(item);
		if (AllowEditAppointment) await ShowFormAsync(item, false);
	}

	private async Task ShowFormAsync(DxSchedulerAppointmentItem item, bool isNew)
	{
		tooltip = null;
		item.IsEditable = AllowEditAppointment;
		var e = new SchedulerAppointmentFormEventArgs { Appointment = item };
		await AppointmentFormShowing.InvokeAsync(e);
		if (e.Cancel) return;
		var info = e.FormInfo ?? new SchedulerAppointmentFormInfo(item, DataStorage, this);
		info.Initialize();
		form = new FormState(info, e.Title, isNew);
		StateHasChanged();
	}

	/// <summary>Writes the form's edits to the appointment, then inserts it (new) or raises the update events. When
	/// AppointmentUpdating cancels, the edits are taken back from the appointment and the form stays open.</summary>
	internal async Task SaveFormAsync()
	{
		if (form == null) return;
		var (info, item) = (form.Info, form.Info.SourceAppointment);
		var changes = info.Changes();
		foreach (var change in changes) item.CustomFields[change.Key] = change.Value.New;
		if (form.IsNew)
		{
			DataStorage.Add(item);
			await AppointmentInserted.InvokeAsync(item);
		}
		else if (changes.Count > 0)
		{
			var e = new SchedulerAppointmentOperationEventArgs { Appointment = item };
			await AppointmentUpdating.InvokeAsync(e);
			if (e.Cancel)
			{
				foreach (var change in changes) item.CustomFields[change.Key] = change.Value.Old;
				return;
			}
			await AppointmentUpdated.InvokeAsync(item);
		}
		await CloseFormAsync();
	}

	internal async Task CloseFormAsync()
	{
		if (form == null) return;
		form = null;
		StateHasChanged();
		await AppointmentFormClosing.InvokeAsync(new SchedulerAppointmentFormClosingEventArgs());
	}

	// Moving and deleting

	private async Task OnDragStartAsync(DxSchedulerAppointmentItem item)
	{
		dragged = item;
		tooltip = null;
		await SelectAsync(item);
	}

	/// <summary>Moves the dragged appointment to a slot (keeping its duration) and its resource, or to a day of the month
	/// view (keeping its time of day). AppointmentUpdating sees the new values; when it cancels they are taken back.</summary>
	private async Task OnDropAsync(DateTime target, DxSchedulerResourceItem resource, bool keepTime)
	{
		var item = dragged;
		dragged = null;
		if (item == null || !AllowEditAppointment) return;
		var (start, end, resourceId) = (item.Start, item.End, item.ResourceId);
		var newStart = keepTime ? target.Date + start.TimeOfDay : target;
		var newResourceId = resource != null ? resource.Id : resourceId;
		if (newStart == start && SchedulerData.KeyEquals(newResourceId, resourceId)) return;
		item.Start = newStart;
		item.End = newStart + (end - start);
		if (resource != null) item.ResourceId = newResourceId;
		var e = new SchedulerAppointmentOperationEventArgs { Appointment = item };
		await AppointmentUpdating.InvokeAsync(e);
		if (e.Cancel)
		{
			item.Start = start;
			item.End = end;
			if (resource != null) item.ResourceId = resourceId;
			return;
		}
		await AppointmentUpdated.InvokeAsync(item);
	}

	/// <summary>Deletes an appointment when deleting is allowed and AppointmentRemoving does not cancel; the removed
	/// item keeps its source object for AppointmentRemoved.</summary>
	internal async Task RemoveAsync(DxSchedulerAppointmentItem item)
	{
		if (item == null || !AllowDeleteAppointment || DataStorage == null) return;
		var e = new SchedulerAppointmentOperationEventArgs { Appointment = item };
		await AppointmentRemoving.InvokeAsync(e);
		if (e.Cancel) return;
		DataStorage.Remove(item);
		tooltip = null;
		StateHasChanged();
		await AppointmentRemoved.InvokeAsync(item);
		if (IsSelected(item)) await SelectAsync(null);
	}
}
