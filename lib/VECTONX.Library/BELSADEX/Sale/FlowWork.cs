using AvalancheX.Business;

namespace VECTONX.Library.BELSADEX.Sale;

/// <summary>A work of an order: which work source does which work type, from when till when.</summary>
public class FlowWork : StoredObject
{
	public int IDFlowWork => StoredID;
	public int IDDoc { get => GetProperty(int.MinValue); internal set => SetProperty(value); }
	public int IDWorkSource { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public int IDWorkType { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public DateTime DateTimeFrom { get => GetProperty<DateTime>(); set => SetProperty(value); }
	public DateTime DateTimeTill { get => GetProperty<DateTime>(); set => SetProperty(value); }
	public string Description { get => GetProperty<string>(); set => SetProperty(value); }

	/// <summary>The order the work belongs to, if any.</summary>
	public OrderOut Parent { get; internal set; }

	public override bool CanWriteProperty(string propertyName) => base.CanWriteProperty(propertyName) && Parent?.CanWriteProperty(propertyName) != false;

	protected override IEnumerable<string> ValidateProperty(string propertyName)
	{
		if (propertyName is nameof(DateTimeFrom) or nameof(DateTimeTill) && DateTimeFrom != DateTime.MinValue && DateTimeTill != DateTime.MinValue && DateTimeTill < DateTimeFrom)
			yield return $"{GetFriendlyName(nameof(DateTimeTill))} cannot be before {GetFriendlyName(nameof(DateTimeFrom))}.";
	}


}

/// <summary>The works of an order.</summary>
public class FlowWorkCollection : BusinessListBase<FlowWork>
{
	internal FlowWorkCollection(IEnumerable<FlowWork> items) : base(items) { }

	public int IDDoc => Parent?.IDDoc ?? int.MinValue;

	/// <summary>The order the works belong to.</summary>
	public OrderOut Parent { get; internal set; }

	/// <summary>The owning order as T, when it is one.</summary>
	public bool TryGetParent<T>(out T parent) where T : class
	{
		parent = Parent as T;
		return parent != null;
	}
}
