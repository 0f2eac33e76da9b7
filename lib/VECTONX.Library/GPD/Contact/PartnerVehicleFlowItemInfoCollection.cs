/*
 * Lists every order line of the orders tied to one vehicle, as a read-only collection built from
 * Database.Current.
 */
using AvalancheX.Business;
using Server;
using VECTONX.Library.BELSADEX.Contact;

namespace VECTONX.Library.GPD.Contact;

/// <summary>The order lines of a vehicle's orders.</summary>
public class PartnerVehicleFlowItemInfoCollection : BusinessListBase<PartnerVehicleFlowItemInfo>
{
	/// <summary>
	/// Private: instances come only from Empty or GetAsync.
	/// </summary>
	private PartnerVehicleFlowItemInfoCollection(IEnumerable<PartnerVehicleFlowItemInfo> items) : base(items) => IsReadOnly = true;

	public static PartnerVehicleFlowItemInfoCollection Empty() => new(Enumerable.Empty<PartnerVehicleFlowItemInfo>());

	public static Task<PartnerVehicleFlowItemInfoCollection> GetAsync(int idContactVehicle)
	{
		var db = Database.Current;
		// Takes every Doc row whose IDContactVehicle matches, whatever its type or state, and each
		// of its OrderOutFlow lines, main flow or not. The row's UnitName fills UnitCode, and
		// values are copied as read, missing ones included.
		var lines = db["Doc"].Rows.Where(d => d.GetInt("IDContactVehicle") == idContactVehicle)
			.SelectMany(d => db["OrderOutFlow"].Rows.Where(f => f.GetInt("IDDoc") == d.ID).Select(f => new PartnerVehicleFlowItemInfo
			{
				IDDoc = d.ID,
				DocNumber = d.GetString("DocNumber"),
				DocDate = d.GetDateTime("DocDate"),
				DocNote = d.GetString("DocNote"),
				DocNoteInternal = d.GetString("NoteInternal"),
				DocKMState = d.GetInt("KMState"),
				ItemName = f.GetString("ItemName"),
				ItemCode = f.GetString("ItemCode"),
				UnitCode = f.GetString("UnitName"),
				Amount = f.GetDecimal("Amount"),
				PriceTotalExclVAT = f.GetDecimal("PriceTotalExclVAT"),
			}));
		return Task.FromResult(new PartnerVehicleFlowItemInfoCollection(lines));
	}
}
