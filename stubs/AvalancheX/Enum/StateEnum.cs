// Stand-in for the AvalancheX framework: the states of a document (StateX).
namespace AvalancheX.Enum;

public enum StateEnum
{
	/// <summary>Closed off without being carried out (deleted).</summary>
	Closed = -1,
	Open = 0,
	/// <summary>Carried out and closed.</summary>
	Confirmed = 1,
}
