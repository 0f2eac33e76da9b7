// Stand-in for the DevExpress Blazor UI suite: what the drop-down box hands its templates and handlers.
namespace DevExpress.Blazor;

public interface IDropDownBox
{
	object Value { get; set; }
	void BeginUpdate();
	void EndUpdate();
}

public class DropDownBoxQueryDisplayTextContext
{
	public object Value { get; init; }
}

public class DropDownBoxTemplateContext
{
	public IDropDownBox DropDownBox { get; init; }
}
