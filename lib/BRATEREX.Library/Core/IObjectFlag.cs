namespace BRATEREX.Library.Core;

/// <summary>An object with a work flag (a value of the work flag code list).</summary>
public interface IObjectFlag
{
	int Flag { get; }
}
