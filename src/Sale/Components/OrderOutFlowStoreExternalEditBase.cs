/*
 * Edit dialog for an external store item on an outgoing order. It titles itself with the store
 * type name and keeps Accept disabled until the current item reports it is valid and the count is
 * in range; the count becomes the dialog result. It also drives tyre dimension entry: a flyout
 * shows the property matrix for a rim, and picking width and profile writes the dimension text and
 * reloads the matching property values. Dispose relies on the item stored in OnInitialized.
 */
using System.ComponentModel;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components;

using AvalancheX.WasmClient.Components;

using DevExpress.Blazor;

using VECTONX.ViewModels.BELSADEX.Sale;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Sale.Components;

public class OrderOutFlowStoreExternalEditBase : FormBase, IDisposable
{
	private VECTONX.Library.Sale.OrderOutFlowStoreExternal _editedItem;

	[Parameter]
	public OrderOutViewModel ViewModel { get; set; }

	protected DxFlyout? ItemPneuDimensionPropMatrix;


	protected override void OnInitialized()
	{
		// Accept starts disabled, and only an IsValid change on the item can enable it.
		IsAcceptButtonEnabled = false;

		Text = ViewModel.GetStoreExternalTypeName(ViewModel.CurrentOrderOutFlowStoreExternal.IDStoreExternalType);

		base.OnInitialized();

		// The handler is attached to the current item, so Accept follows its validity as it
		// changes; Dispose detaches it from that item.
		_editedItem = ViewModel.CurrentOrderOutFlowStoreExternal;
		ViewModel.CurrentOrderOutFlowStoreExternal.PropertyChanged += new PropertyChangedEventHandler(CurrentOrderOutFlowStoreExternal_PropertyChanged);
	}


	public override Task<bool> OnAcceptButtonClickAsync()
	{
		// The count, not the item, is returned as the dialog result.
		Result = ViewModel.OrderOutFlowStoreExternalCount;

		return base.OnAcceptButtonClickAsync();
	}


	private void CurrentOrderOutFlowStoreExternal_PropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		var item = ViewModel.CurrentOrderOutFlowStoreExternal;
		var count = ViewModel.OrderOutFlowStoreExternalCount;

		if (e.PropertyName == "IsValid") 
			IsAcceptButtonEnabled = item.IsValid && count >= 1 && count <= 20;

	}

	public void Dispose() => _editedItem.PropertyChanged -= new PropertyChangedEventHandler(CurrentOrderOutFlowStoreExternal_PropertyChanged);

	/// <summary>
	/// Each input reloads the brand and model list, and a null value is sent as an empty string.
	/// </summary>
	protected async Task PneuBrandModel_OnInput(ChangeEventArgs e) => await ViewModel.UpdateItemBrandModelListAsync(e.Value as string ?? string.Empty);


    protected async Task OpenItemPneuDimensionPropMatrix(string dimension)
	{
		// The matrix key is "R" plus the dimension, e.g. "16" becomes "R16", and it is prepared
		// before the flyout opens.
		ViewModel.ItemPneuDimensionSelector.EnsureItemPneuDimensionPropMatrix($@"R{dimension}");
        await ItemPneuDimensionPropMatrix.ShowAsync();
    }


	protected async Task SetPneuDimension(string width, string profile)
	{
		var rim = ViewModel.ItemPneuDimensionSelector.CurrentItemPneuDimensionPropMatrix.Dimension;

        // The text is width/profile, a space, then the matrix dimension. For example, 205, 55 and
        // a dimension R16 give "205/55 R16".
        ViewModel.OrderOutFlowStoreExternalPneuDimension = $@"{width}/{profile} {rim}";

		// The flyout closes before the property reload starts.
		await ItemPneuDimensionPropMatrix.CloseAsync();

        await ViewModel.UpdateItemPneuPropValueCollectionsAsync(width, profile, rim);
    }

}
