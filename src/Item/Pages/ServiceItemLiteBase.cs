/*
 * Drives a tree list of lite service items from its view model: the view model initializes before
 * the base form, and a change of its Model property sets a one-shot flag that the next render
 * consumes to expand all nodes. Unit column cells show a name looked up by integer unit id; other
 * columns use shared tree list formatting.
 */
using AvalancheX.WasmClient.Components;
using DevExpress.Blazor;
using VECTONX.Library;
using VECTONX.Library.Item;
using VECTONX.ViewModels.BELSADEX.Item;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Item.Pages;

public class ServiceItemLiteBase : FormBase<ServiceItemLiteViewModel>
{
	protected DxTreeList? TreeList;

	private bool _shouldExpandAll;

	protected override async Task OnInitializedAsync()
	{
		await ViewModel.InitializeAsync();
		await base.OnInitializedAsync();
	}

	protected override void OnAfterRender(bool firstRender)
	{
		base.OnAfterRender(firstRender);
		// Cleared before expanding so each non-null model change expands the tree only once.
		if (_shouldExpandAll)
		{
			_shouldExpandAll = false;
			TreeList?.ExpandAll();
		}
	}

	protected void ServiceItemLiteTree_CustomizeCellDisplayText(TreeListCustomizeCellDisplayTextEventArgs e)
	{
		if (e.FieldName == "IDUnit")
		{
			e.DisplayText = ViewModel.GetUnitName((int)e.Value);
		}
		else
		{
			DxTreeListSupport.CustomizeCellDisplayText(e);
		}
	}

	protected override void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		base.OnViewModelPropertyChanged(sender, e);
		if (e.PropertyName == nameof(ServiceItemLiteViewModel.Model))
		{
			_shouldExpandAll = ViewModel.Model != null;
			// The tree shows the values its items are given in the editor.
			foreach (var item in ViewModel.Model ?? Enumerable.Empty<VECTONX.Library.BELSADEX.Item.ServiceItemLite>()) item.PropertyChanged += (_, _) => InvokeAsync(StateHasChanged);
		}
	}
}
