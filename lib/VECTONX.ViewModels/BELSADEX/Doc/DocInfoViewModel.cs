/*
 * Shows a set of documents to choose from, loading the object type and state lists first and then
 * the documents named by the DocIDs parameter.
 */
using AvalancheX;
using AvalancheX.Client;
using AvalancheX.Tools;
using VECTONX.Library;
using VECTONX.Library.BELSADEX.Doc;

namespace VECTONX.ViewModels.BELSADEX.Doc;

/// <summary>The documents to choose from and the one chosen.</summary>
public class DocInfoViewModel : ViewModelBase<DocInfoCollection>
{
	private DocInfo _currentDocInfo;
	private List<DialEntry> _stateDial = new();

	public DocInfo CurrentDocInfo { get => _currentDocInfo; set => SetProperty(ref _currentDocInfo, value); }

	public Dial ObjectTypeDial { get; private set; } = new(Array.Empty<DialEntry>());

	/// <summary>Loads the documents listed in DocIDs.</summary>
	public override async Task InitializeAsync(ParameterMap parameters)
	{
		ObjectTypeDial = new Dial(await CodeTable.GetAsync<DialEntry>("ObjectTypeX"));
		_stateDial = await CodeTable.GetAsync<DialEntry>("StateX");
		// A missing DocIDs parameter passes an empty string to DocInfoCollection.GetAsync.
		await LoadModelAsync(parameters.Get("DocIDs", string.Empty));
	}

	public async Task LoadModelAsync(string docIDs) => Model = await DocInfoCollection.GetAsync(docIDs);

	/// <summary>
	/// Gives null before InitializeAsync or for a state not in the list.
	/// </summary>
	public string GetStateName(int idState) => _stateDial.FirstOrDefault(s => s.ID == idState)?.Name;
}
