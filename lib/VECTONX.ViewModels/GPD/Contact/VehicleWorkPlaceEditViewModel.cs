/*
 * Loads three code tables and takes the edited workplace ready-made from the parameters, under the
 * key VehicleWorkPlaceEdit, instead of fetching it. The two name helpers turn arrays of IDs into
 * text by looking them up in the loaded lists, so they give empty text before InitializeAsync has
 * run.
 */
using AvalancheX;
using AvalancheX.Client;
using VECTONX.Library;
using VECTONX.Library.Contact;
using VECTONX.Library.GPD.Contact;

namespace VECTONX.ViewModels.GPD.Contact;

/// <summary>Edits a workplace with the code lists of its work source types, work types and vehicle kinds.</summary>
public class VehicleWorkPlaceEditViewModel : ViewModelBase<VehicleWorkPlaceEdit>
{
	public IEnumerable<WorkSourceTypeEntry> WorkSourceTypeDial { get; private set; } = Array.Empty<WorkSourceTypeEntry>();
	public IEnumerable<WorkTypeEntry> WorkTypeDial { get; private set; } = Array.Empty<WorkTypeEntry>();
	public IEnumerable<VehicleKindDialEntry> VehicleKindDial { get; private set; } = Array.Empty<VehicleKindDialEntry>();

	public override async Task InitializeAsync(ParameterMap parameters)
	{
		WorkSourceTypeDial = await CodeTable.GetAsync<WorkSourceTypeEntry>("WorkSourceTypeX");
		WorkTypeDial = await CodeTable.GetAsync<WorkTypeEntry>("WorkTypeDialX");
		VehicleKindDial = await CodeTable.GetAsync<VehicleKindDialEntry>("VehicleKindX");
		Model = parameters.Get<VehicleWorkPlaceEdit>(nameof(VehicleWorkPlaceEdit));
	}

	public string GetVehicleKindNames(int[] ids) => Names(VehicleKindDial, ids);
	public string GetWorkTypeNames(int[] ids) => Names(WorkTypeDial, ids);

	/// <summary>
	/// The output follows the dial's order, not the order of ids, and IDs not in the dial are
	/// dropped. For example, ids {3, 1} against entries 1 Car, 2 Bus, 3 Van give "Car, Van".
	/// </summary>
	private static string Names(IEnumerable<AvalancheX.Tools.DialEntry> dial, int[] ids) => string.Join(", ", dial.Where(e => ids.Contains(e.ID)).Select(e => e.Name));
}
