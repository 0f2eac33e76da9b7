/*
 * Loads the property type and unit dials by key when the form initializes, before base
 * initialization runs, and supplies a binder that presents an item property's integer and real
 * values as nullable values for editing.
 */
using AvalancheX.Client.Interfaces;
using AvalancheX.Extensions;
using AvalancheX.Tools;
using AvalancheX.WasmClient.Components;
using Microsoft.AspNetCore.Components;
using VECTONX.Library;
using VECTONX.Library.Item;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Item.Components;

public class ItemPropValueBase : FormBase
{
	[Parameter] public ItemPropCollection? ItemPropCollection { get; set; }
	protected ItemProp? CurrentItemProp { get; set; }
	protected Dial PropTypeDial { get; set; } = null!;
	protected Dial PropUnitDial { get; set; } = null!;

	protected override async Task OnInitializedAsync()
	{
		PropTypeDial = (Dial)await AvalancheX.Components.ToolSupport.GetDialAsync("PropTypeX");
		PropUnitDial = ((Dial)await AvalancheX.Components.ToolSupport.GetDialAsync("PropUnitX")).GetShallowCopy(true);
		await base.OnInitializedAsync();
	}

	protected sealed class ItemPropBinder : BinderBase<ItemProp>
	{
		public ItemPropBinder(ItemProp source) : base(source) { }

		/// <summary>
		/// Each get and set converts through the wrapped source, so the binder keeps no copy of the
		/// value.
		/// </summary>
		public int? IValue
		{
			get => Source.IValue.ToNullable();
			set => Source.IValue = value.ToValue();
		}

		public decimal? RValue
		{
			get => Source.RValue.ToNullable();
			set => Source.RValue = value.ToValue();
		}
	}
}
