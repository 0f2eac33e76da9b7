using AvalancheX.Business;
using AvalancheX.Tools;

namespace VECTONX.Library.Contact;

/// <summary>A work source (a bay, the workshop) with the work types it does; IsSelected marks a choice.</summary>
public class WorkSourceEntry : DialEntry
{
	public int IDWorkSourceType { get; set; }
	public int[] IDWorkTypeList { get; set; } = Array.Empty<int>();
	public bool IsSelected { get; set; }
}

/// <summary>The work sources to choose from; read-only when nothing may be chosen.</summary>
public class WorkSourceDial : BusinessListBase<WorkSourceEntry>
{
	public WorkSourceDial(IEnumerable<WorkSourceEntry> entries) : base(entries) { }

	public WorkSourceEntry GetEntry(string field, object value) => this.FirstOrDefault(e => Equals(typeof(WorkSourceEntry).GetProperty(field).GetValue(e), value));
}

/// <summary>The work types (WorkTypeDialX).</summary>
public class WorkTypeDial : BusinessListBase<WorkTypeEntry>
{
	public WorkTypeDial(IEnumerable<WorkTypeEntry> entries) : base(entries) { }
}

public static class WorkType
{
	public static class ID
	{
		/// <summary>Work done by a partner; not planned on the work plan's own.</summary>
		public const int PartnerWork = 50;
	}
}
