/*
 * A form component over DocInfoViewModel that lists document records and hands back the one the
 * user picks. On init it passes DocIDs to the view model and disables Accept. Accept is re-enabled
 * only while the view model's CurrentDocInfo is non-null, and accepting copies that record into
 * Result. DocFound loads a single document by ID through DocInfoCollection and passes it straight
 * to ViewService.SetResult, bypassing Accept. DocsFound clears the selection and reloads the view
 * model from an ID list, and the grid handlers turn object type and state IDs into names.
 */
using AvalancheX;
using AvalancheX.Business;
using AvalancheX.Client;
using AvalancheX.Client.Interfaces;
using AvalancheX.Threading;
using AvalancheX.WasmClient.Components;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using System.Linq.Expressions;
using System.Xml.Linq;
using VECTONX;
using VECTONX.Library.BELSADEX.Doc;
using VECTONX.ViewModels.BELSADEX.Doc;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Doc.Components;

public class DocInfoBase : FormBase<DocInfoViewModel>
{
	[Inject]
	private IViewService ViewService { get; set; } = null!;

	[Parameter]
	public string DocIDs { get; set; } = string.Empty;

	[Parameter]
	public bool HasWorkPlan { get; set; }

	[Parameter]
	public int[] IDObjectTypeList { get; set; } = Array.Empty<int>();

	[Parameter]
	public int[] IDStateList { get; set; } = Array.Empty<int>();

	[Parameter]
	public string SearchedText { get; set; } = string.Empty;

	[Parameter]
	public bool ShouldOpenView { get; set; } = true;

	protected override async Task OnInitializedAsync()
	{
		var parameters = new ParameterMap { { nameof(DocIDs), DocIDs } };

		// Accept starts disabled because nothing is selected yet; OnViewModelPropertyChanged
		// enables it once CurrentDocInfo changes to a non-null record.
		IsAcceptButtonEnabled = false;
		await ViewModel.InitializeAsync(parameters);
		await base.OnInitializedAsync();
	}

	public override Task<bool> OnAcceptButtonClickAsync()
	{
		Result = ViewModel.CurrentDocInfo;
		return base.OnAcceptButtonClickAsync();
	}

	protected override void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		base.OnViewModelPropertyChanged(sender, e);

		if (e.PropertyName == nameof(ViewModel.CurrentDocInfo))
		{
			IsAcceptButtonEnabled = ViewModel.CurrentDocInfo != null;
		}
	}

	protected async Task DocFound((int IDDoc, int IDObjectType, DateTime WorkPlanDate) docResult)
	{
		// Builds the one-document request, e.g. IDDoc 42 gives <Docs><Doc IDDoc="42" /></Docs>.
		// The type and work plan date in the tuple are not used.
		string xml =
			new XDocument(
				new XElement("Docs", new XElement("Doc", new XAttribute(nameof(VECTONX.Library.BELSADEX.Doc.DocInfo.IDDoc), docResult.IDDoc))))
			.ToString();

		var collection = await DocInfoCollection.GetAsync(xml);
		// If the lookup matches no document, result is null and null is what SetResult receives.
		var result = collection.FirstOrDefault();

		ViewService.SetResult(result);
	}

	protected async Task DocsFound(string docIDs)
	{
		// The previous selection is dropped before the new ID list loads, so Accept cannot return
		// a record from the old list.
		ViewModel.CurrentDocInfo = null;
		await ViewModel.LoadModelAsync(docIDs);
	}

	protected void DocInfoCollectionGrid_CustomizeFilterMenu(GridCustomizeFilterMenuEventArgs e)
	{
		if (e.DataColumn.FieldName == nameof(VECTONX.Library.BELSADEX.Doc.DocInfo.IDObjectType))
		{
			foreach (var item in e.DataItems)
			{
				// Each filter entry shows the object type name looked up by ID; an ID with no
				// entry in ObjectTypeDial shows the grid's blanks label instead.
				item.DisplayText = ViewModel.ObjectTypeDial.GetEntry("ID", (int)item.Value)?.Name
					?? AvalancheX.WasmClient.Properties.Resources.DxGrid_FilterMenu_Blanks;
			}
		}
		else
		{
			// All other columns get the shared default filter menu.
			DxGridSupport.CustomizeFilterMenu(e);
		}
	}

	protected void DocInfoCollectionGrid_UnboundColumnData(GridUnboundColumnDataEventArgs e)
	{
		if (e.FieldName == nameof(VECTONX.Library.BELSADEX.Doc.DocInfo.StateName))
		{
			var item = (VECTONX.Library.BELSADEX.Doc.DocInfo)e.DataItem;

			// StateName is an unbound column, so its text is worked out per row from the record's
			// IDState.
			e.Value = ViewModel.GetStateName(item.IDState);
		}
	}
}
