// Stand-in for the DevExpress scheduler's data layer: the storage over the caller's sources and mappings, the appointment,
// label and resource items (live views of the source objects), the form and tooltip infos, event arguments and enumerations.
using System.Collections;
using System.Globalization;

namespace DevExpress.Blazor;

public enum SchedulerViewType { Day, Week, WorkWeek, Month }
public enum SchedulerAppointmentFormMode { EditForm, CompactForm, Auto }
public enum SchedulerGroupType { None, Date, Resource }

/// <summary>A span of the day, such as the work time.</summary>
public record DxSchedulerTimeSpanRange(TimeSpan Start, TimeSpan End);

public class DxSchedulerCustomFieldMapping
{
	public string Name { get; set; }
	public string Mapping { get; set; }
}

/// <summary>Names of the source objects' properties that hold each appointment value.</summary>
public class DxSchedulerAppointmentMappings
{
	public string Id { get; set; }
	public string Start { get; set; }
	public string End { get; set; }
	public string Subject { get; set; }
	public string LabelId { get; set; }
	public string ResourceId { get; set; }
	public string StatusId { get; set; }
	public IEnumerable<DxSchedulerCustomFieldMapping> CustomFieldMappings { get; set; } = [];
}

public class DxSchedulerAppointmentLabelMappings
{
	public string Id { get; set; }
	public string Caption { get; set; }
	public string BackgroundCssClass { get; set; }
	public string Color { get; set; }
}

public class DxSchedulerResourceMappings
{
	public string Id { get; set; }
	public string Caption { get; set; }
}

/// <summary>The scheduler's data: items over the sources, read through the mappings and kept until RefreshData.</summary>
public class DxSchedulerDataStorage
{
	private IEnumerable appointmentsSource;
	private List<DxSchedulerAppointmentItem> appointments;
	private List<DxSchedulerAppointmentLabelItem> labels;
	private List<DxSchedulerResourceItem> resources;
	private Dictionary<object, DxSchedulerAppointmentItem> items = new(ReferenceEqualityComparer.Instance);
	// Added objects the source cannot take, and removed ones it cannot give up.
	private readonly List<object> added = new();
	private readonly HashSet<object> removed = new(ReferenceEqualityComparer.Instance);

	public IEnumerable AppointmentsSource
	{
		get => appointmentsSource;
		set { appointmentsSource = value; added.Clear(); removed.Clear(); appointments = null; }
	}
	public IEnumerable AppointmentLabelsSource { get; set; }
	public IEnumerable ResourcesSource { get; set; }
	public DxSchedulerAppointmentMappings AppointmentMappings { get; set; } = new();
	public DxSchedulerAppointmentLabelMappings AppointmentLabelMappings { get; set; } = new();
	public DxSchedulerResourceMappings ResourceMappings { get; set; } = new();

	internal IReadOnlyList<DxSchedulerAppointmentItem> Appointments
	{
		get
		{
			if (appointments != null) return appointments;
			var old = items;
			items = new(ReferenceEqualityComparer.Instance);
			foreach (var source in (AppointmentsSource?.Cast<object>() ?? []).Concat(added).Where(o => o != null && !removed.Contains(o)))
				items[source] = old.GetValueOrDefault(source) ?? new DxSchedulerAppointmentItem(this, source);
			return appointments = items.Values.ToList();
		}
	}

	internal IReadOnlyList<DxSchedulerAppointmentLabelItem> Labels => labels ??=
		(AppointmentLabelsSource?.Cast<object>() ?? []).Where(o => o != null).Select(o => new DxSchedulerAppointmentLabelItem(o, AppointmentLabelMappings)).ToList();

	internal IReadOnlyList<DxSchedulerResourceItem> Resources => resources ??=
		(ResourcesSource?.Cast<object>() ?? []).Where(o => o != null)
			.Select(o => new DxSchedulerResourceItem(SchedulerData.Read(o, ResourceMappings.Id), SchedulerData.Read(o, ResourceMappings.Caption)?.ToString())).ToList();

	public DxSchedulerAppointmentItem GetAppointmentItemById(object id) => Appointments.FirstOrDefault(i => SchedulerData.KeyEquals(i.Id, id));

	public DxSchedulerAppointmentLabelItem GetLabelItemById(object id) => Labels.FirstOrDefault(l => SchedulerData.KeyEquals(l.Id, id));

	internal DxSchedulerResourceItem GetResourceItemById(object id) => Resources.FirstOrDefault(r => SchedulerData.KeyEquals(r.Id, id));

	/// <summary>Reads the sources again; the scheduler shows them when it next renders.</summary>
	public void RefreshData() { appointments = null; labels = null; resources = null; }

	/// <summary>An item over a new object of the source's element type (parameterless constructor); null when the type is unknown.</summary>
	internal DxSchedulerAppointmentItem CreateItem()
	{
		var type = AppointmentsSource?.GetType().GetInterfaces()
			.Where(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>))
			.Select(t => t.GetGenericArguments()[0]).FirstOrDefault(t => t != typeof(object) && !t.IsAbstract && !t.IsInterface)
			?? Appointments.FirstOrDefault()?.SourceObject.GetType();
		return type == null ? null : new DxSchedulerAppointmentItem(this, Activator.CreateInstance(type, nonPublic: true));
	}

	internal void Add(DxSchedulerAppointmentItem item)
	{
		if (AppointmentsSource is IList { IsFixedSize: false, IsReadOnly: false } list) list.Add(item.SourceObject);
		else added.Add(item.SourceObject);
		items[item.SourceObject] = item;
		appointments = null;
	}

	internal void Remove(DxSchedulerAppointmentItem item)
	{
		if (!added.Remove(item.SourceObject))
		{
			if (AppointmentsSource is IList { IsFixedSize: false, IsReadOnly: false } list) list.Remove(item.SourceObject);
			else removed.Add(item.SourceObject);
		}
		appointments = null;
	}
}

/// <summary>Named values of an appointment or of a form's edit copy; a missing name reads as null.</summary>
public sealed class SchedulerCustomFields
{
	private readonly Func<string, object> get;
	private readonly Action<string, object> set;
	internal SchedulerCustomFields(Func<string, object> get, Action<string, object> set) { this.get = get; this.set = set; }
	public object this[string name] { get => get(name); set => set(name, value); }
}

/// <summary>An appointment: a live view of its source object, read and written through the storage's mappings.
/// Values without a mapping are kept on the item.</summary>
public class DxSchedulerAppointmentItem
{
	private readonly DxSchedulerDataStorage storage;
	private readonly Dictionary<string, object> local = new(), localFields = new();

	internal DxSchedulerAppointmentItem(DxSchedulerDataStorage storage, object sourceObject)
	{
		this.storage = storage;
		SourceObject = sourceObject;
		CustomFields = new SchedulerCustomFields(
			name => FieldMapping(name) is { } m ? SchedulerData.Read(SourceObject, m) : localFields.GetValueOrDefault(name),
			(name, value) => { if (FieldMapping(name) is { } m) SchedulerData.Write(SourceObject, m, value); else localFields[name] = value; });
	}

	private DxSchedulerAppointmentMappings Mappings => storage.AppointmentMappings;
	public object SourceObject { get; }
	public object Id { get => Get(Mappings.Id, nameof(Id)); set => Set(Mappings.Id, nameof(Id), value); }
	public DateTime Start { get => Get(Mappings.Start, nameof(Start)) is DateTime d ? d : default; set => Set(Mappings.Start, nameof(Start), value); }
	public DateTime End { get => Get(Mappings.End, nameof(End)) is DateTime d ? d : default; set => Set(Mappings.End, nameof(End), value); }
	public string Subject { get => Get(Mappings.Subject, nameof(Subject))?.ToString(); set => Set(Mappings.Subject, nameof(Subject), value); }
	public bool AllDay { get => Get(null, nameof(AllDay)) is true; set => Set(null, nameof(AllDay), value); }
	public object LabelId { get => Get(Mappings.LabelId, nameof(LabelId)); set => Set(Mappings.LabelId, nameof(LabelId), value); }
	public object StatusId { get => Get(Mappings.StatusId, nameof(StatusId)); set => Set(Mappings.StatusId, nameof(StatusId), value); }
	public object ResourceId { get => Get(Mappings.ResourceId, nameof(ResourceId)); set => Set(Mappings.ResourceId, nameof(ResourceId), value); }
	public SchedulerCustomFields CustomFields { get; }
	/// <summary>The scheduler's AllowEditAppointment when the item's form or tooltip was last shown.</summary>
	public bool IsEditable { get; internal set; } = true;

	private string FieldMapping(string name) => Mappings.CustomFieldMappings?.FirstOrDefault(m => m.Name == name)?.Mapping;
	private object Get(string mapping, string key) => string.IsNullOrEmpty(mapping) ? local.GetValueOrDefault(key) : SchedulerData.Read(SourceObject, mapping);
	private void Set(string mapping, string key, object value)
	{
		if (string.IsNullOrEmpty(mapping)) local[key] = value;
		else SchedulerData.Write(SourceObject, mapping, value);
	}

	/// <summary>The current values of all mapped custom fields and of those kept on the item.</summary>
	internal Dictionary<string, object> CustomFieldValues() =>
		(Mappings.CustomFieldMappings?.Select(m => m.Name) ?? []).Concat(localFields.Keys).Distinct().ToDictionary(n => n, n => CustomFields[n]);
}

public class DxSchedulerAppointmentLabelItem
{
	internal static readonly DxSchedulerAppointmentLabelItem None = new(null, new());

	internal DxSchedulerAppointmentLabelItem(object source, DxSchedulerAppointmentLabelMappings mappings)
	{
		Id = SchedulerData.Read(source, mappings.Id);
		Caption = SchedulerData.Read(source, mappings.Caption)?.ToString();
		BackgroundCssClass = SchedulerData.Read(source, mappings.BackgroundCssClass)?.ToString();
		Color = SchedulerData.Read(source, mappings.Color) switch
		{
			System.Drawing.Color c => c,
			string s when !string.IsNullOrWhiteSpace(s) => System.Drawing.ColorTranslator.FromHtml(s),
			_ => System.Drawing.Color.Empty,
		};
	}

	public object Id { get; }
	public string Caption { get; }
	public string BackgroundCssClass { get; }
	public System.Drawing.Color Color { get; }
}

public class DxSchedulerResourceItem
{
	internal DxSchedulerResourceItem(object id, string caption) { Id = id; Caption = caption; }
	public object Id { get; }
	public string Caption { get; }
}

/// <summary>An appointment's status; its CSS class is dx-status-&lt;StatusId&gt;.</summary>
public class DxSchedulerAppointmentStatusItem
{
	internal DxSchedulerAppointmentStatusItem(object id) { Id = id; CssClass = "dx-status-" + Convert.ToString(id, CultureInfo.InvariantCulture); }
	public object Id { get; }
	public string CssClass { get; }
}

/// <summary>What the appointment templates of the views are handed.</summary>
public class SchedulerAppointmentView
{
	public DxSchedulerAppointmentItem Appointment { get; internal init; }
	public DxSchedulerAppointmentLabelItem Label { get; internal init; }
	public DxSchedulerAppointmentStatusItem Status { get; internal init; }
}

/// <summary>What the tooltip templates are handed: the appointment and its live custom fields.</summary>
public class SchedulerAppointmentTooltipInfo
{
	internal SchedulerAppointmentTooltipInfo(DxSchedulerAppointmentItem appointment) => Appointment = appointment;
	public DxSchedulerAppointmentItem Appointment { get; }
	public SchedulerCustomFields CustomFields => Appointment.CustomFields;
}

/// <summary>The edit form's data. CustomFields is an edit copy taken by Initialize and written to the appointment only on save.
/// Appointment is the edited appointment itself (the form edits only custom fields).</summary>
public class SchedulerAppointmentFormInfo
{
	private readonly DxSchedulerDataStorage storage;
	private Dictionary<string, object> original = new(), values = new();

	public SchedulerAppointmentFormInfo(DxSchedulerAppointmentItem appointment, DxSchedulerDataStorage storage, DxScheduler scheduler)
	{
		SourceAppointment = appointment;
		this.storage = storage;
		CustomFields = new SchedulerCustomFields(name => values.GetValueOrDefault(name), (name, value) => values[name] = value);
	}

	public DxSchedulerAppointmentItem SourceAppointment { get; }
	public DxSchedulerAppointmentItem Appointment => SourceAppointment;
	public SchedulerCustomFields CustomFields { get; }
	/// <summary>The appointment's resource; an item of its ResourceId when the resources do not hold it.</summary>
	public DxSchedulerResourceItem ResourceItem =>
		storage?.GetResourceItemById(SourceAppointment.ResourceId) ?? new DxSchedulerResourceItem(SourceAppointment.ResourceId, null);

	public virtual void Initialize()
	{
		original = SourceAppointment.CustomFieldValues();
		values = new(original);
	}

	/// <summary>The custom fields edited since Initialize, with their values then.</summary>
	internal Dictionary<string, (object Old, object New)> Changes() =>
		values.Where(v => !Equals(original.GetValueOrDefault(v.Key), v.Value)).ToDictionary(v => v.Key, v => (original.GetValueOrDefault(v.Key), v.Value));
}

public class SchedulerAppointmentOperationEventArgs
{
	public DxSchedulerAppointmentItem Appointment { get; internal init; }
	public bool Cancel { get; set; }
}

public class SchedulerAppointmentFormEventArgs
{
	public DxSchedulerAppointmentItem Appointment { get; internal init; }
	public bool Cancel { get; set; }
	/// <summary>The form's data; a plain SchedulerAppointmentFormInfo when left null.</summary>
	public SchedulerAppointmentFormInfo FormInfo { get; set; }
	public string Title { get; set; }
}

public class SchedulerAppointmentFormClosingEventArgs { }

/// <summary>Reading and writing mapped properties of source objects.</summary>
internal static class SchedulerData
{
	public static object Read(object source, string mapping) => string.IsNullOrEmpty(mapping) ? null : Support.GetValue(source, mapping);

	/// <summary>Writes the property, converting the value to its type; a property that cannot be written is left alone.</summary>
	public static void Write(object source, string mapping, object value)
	{
		var property = source?.GetType().GetProperty(mapping);
		if (property == null || !property.CanWrite) return;
		var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
		property.SetValue(source, value switch
		{
			null => property.PropertyType.IsValueType && type == property.PropertyType ? Activator.CreateInstance(type) : null,
			_ when property.PropertyType.IsInstanceOfType(value) => value,
			string s when type.IsEnum => Enum.Parse(type, s),
			_ when type.IsEnum => Enum.ToObject(type, value),
			_ => Convert.ChangeType(value, type, CultureInfo.InvariantCulture),
		});
	}

	/// <summary>Ids are equal when equal, or when they print the same (an int and a long of one value).</summary>
	public static bool KeyEquals(object a, object b) =>
		Equals(a, b) || a != null && b != null && Convert.ToString(a, CultureInfo.InvariantCulture) == Convert.ToString(b, CultureInfo.InvariantCulture);
}
