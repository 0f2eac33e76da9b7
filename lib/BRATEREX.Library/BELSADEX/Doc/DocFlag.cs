namespace BRATEREX.Library.BELSADEX.Doc;

/// <summary>The work flag of an order, as the work flag code list (OrderOutWorkFlagX) numbers it.</summary>
public enum DocFlag
{
	OrderOutWorkUnchecked = 0,
	OrderOutWorkDeferred = 2,
	OrderOutWorkReady = 5,
	OrderOutWorkStarted = 7,
	OrderOutWorkFinished = 10,
}

public static class DocFlagExtensions
{
	/// <summary>The work flag a stored flag value stands for.</summary>
	public static DocFlag GetWorkFlag(this int value) => (DocFlag)value;
}
