namespace VECTONX.Library.Doc;

/// <summary>The numbers a document carries besides its own (the customer's received number); read-only when the
/// document may not be changed.</summary>
public class DocNumberCollection
{
	public DocNumberCollection(bool isReadOnly) => IsReadOnly = isReadOnly;
	public bool IsReadOnly { get; }
}
