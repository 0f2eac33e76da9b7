using AvalancheX.Tools;

namespace VECTONX.Library.Core;

/// <summary>A storage location (rack, shelf) and the stores it belongs to.</summary>
public class ContactLocationEntry : DialEntry
{
	public int[] IDStoreList { get; set; } = Array.Empty<int>();
}
