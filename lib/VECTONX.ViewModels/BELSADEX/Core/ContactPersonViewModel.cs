/*
 * Loads the gender list for the person form once, in InitializeAsync; until then GenderTypeDial is
 * empty rather than null.
 */
using AvalancheX;
using AvalancheX.Client;
using AvalancheX.Tools;
using VECTONX.Library;
using VECTONX.Library.Core;

namespace VECTONX.ViewModels.BELSADEX.Core;

/// <summary>The person form's code lists.</summary>
public class ContactPersonViewModel : ViewModelBase<ContactPerson>
{
	public IEnumerable<DialEntry> GenderTypeDial { get; private set; } = Array.Empty<DialEntry>();

	public override async Task InitializeAsync(ParameterMap parameters) => GenderTypeDial = await CodeTable.GetAsync<DialEntry>("GenderTypeX");
}
