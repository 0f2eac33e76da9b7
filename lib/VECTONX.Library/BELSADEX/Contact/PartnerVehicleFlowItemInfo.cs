using AvalancheX.Business;

namespace VECTONX.Library.BELSADEX.Contact;

/// <summary>One line of an order of a vehicle, with its order's data.</summary>
public class PartnerVehicleFlowItemInfo : BusinessBase
{
	public int IDDoc { get; init; }
	public string DocNumber { get; init; }
	public DateTime DocDate { get; init; }
	public string DocNote { get; init; }
	public string DocNoteInternal { get; init; }
	public int DocKMState { get; init; }
	public string ItemName { get; init; }
	public string ItemCode { get; init; }
	public string UnitCode { get; init; }
	public decimal Amount { get; init; }
	public decimal PriceTotalExclVAT { get; init; }
}
