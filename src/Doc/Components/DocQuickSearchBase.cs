/*
 * A search component that runs DocQuickSearchViewModel and reports its hits to the parent through
 * two callbacks. On init it copies its filter parameters into a ParameterMap for the view model
 * and subscribes to the view model's two result events. A single hit is passed on through
 * ResultFound as a tuple of document ID, document type and work plan date read from the model. A
 * multi-document hit is passed on through ResultsFound as the view model's DocIDs string.
 */
using AvalancheX;
using AvalancheX.Threading;
using AvalancheX.WasmClient.Components;
using Microsoft.AspNetCore.Components;
using VECTONX.ViewModels.BELSADEX.Doc;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Doc.Components;

public class DocQuickSearchBase : FormBase<DocQuickSearchViewModel>
{
	[Parameter]
	public bool HasWorkPlan { get; set; }

	[Parameter]
	public int[] IDObjectTypeList { get; set; } = Array.Empty<int>();

	[Parameter]
	public int[] IDStateList { get; set; } = Array.Empty<int>();

	[Parameter]
	public bool IsInFilteringMode { get; set; }

	[Parameter]
	public string SearchedText { get; set; } = string.Empty;

	[Parameter]
	public bool ShouldOpenView { get; set; } = true;

	[Parameter]
	public bool ShowIcon { get; set; }

	[Parameter]
	public bool ShowTitle { get; set; } = true;

	[Parameter]
	public EventCallback<(int IDDoc, int IDDocType, DateTime WorkPlanDate)> ResultFound { get; set; }

	[Parameter]
	public EventCallback<string> ResultsFound { get; set; }

	protected override async Task OnInitializedAsync()
	{
		var parameters = new ParameterMap
		{
			{ nameof(HasWorkPlan), HasWorkPlan },
			{ nameof(IDObjectTypeList), IDObjectTypeList },
			{ nameof(IDStateList), IDStateList },
			{ nameof(IsInFilteringMode), IsInFilteringMode },
			{ nameof(SearchedText), SearchedText },
			{ nameof(ShouldOpenView), ShouldOpenView },
		};

		// The handlers are attached before InitializeAsync, so a result the view model raises
		// while initializing still reaches the parent.
		ViewModel.ResultFound += ViewModel_ResultFound;
		ViewModel.ResultsFound += ViewModel_ResultsFound;
		await ViewModel.InitializeAsync(parameters);

		await base.OnInitializedAsync();
	}

	private async Task ViewModel_ResultFound(object sender, EventArgs e)
	{
		await RaiseResultFound();
	}

	private async Task ViewModel_ResultsFound(object sender, EventArgs e)
	{
		await RaiseResultsFound();
	}

	private async Task RaiseResultFound()
	{
		var model = ViewModel.Model;

		// The values are read from ViewModel.Model when the event fires, so they reflect the
		// model's state at that moment.
		await ResultFound.InvokeAsync((model.IDDoc, model.IDDocType, model.WorkPlanDate));
	}

	private async Task RaiseResultsFound()
	{
		await ResultsFound.InvokeAsync(ViewModel.DocIDs);
	}
}
