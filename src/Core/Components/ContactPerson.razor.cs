using System.Linq.Expressions;
using System.Threading.Tasks;
using AvalancheX;
using AvalancheX.Extensions;
using AvalancheX.WasmClient.Components;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using VECTONX.Library.Core;
using VECTONX.Library.Core.Resources;
using VECTONX.ViewModels.BELSADEX.Core;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Core.Components
{
	public class ContactPersonBase : FormBase<ContactPersonViewModel>
	{
		[Parameter] public ContactPerson ContactPerson { get; set; }

		protected override async Task OnInitializedAsync()
		{
			var parameters = new ParameterMap(0);

			await ViewModel.InitializeAsync(parameters);

			await base.OnInitializedAsync();
		}

		protected override async Task OnParametersSetAsync()
		{
			//nastaveni modelu
			await base.OnParametersSetAsync();
			// Set after the base call so each new ContactPerson parameter replaces the view
			// model's model.
			ViewModel.Model = ContactPerson;
		}

		/// <summary>
		/// Exposes the birth date parts as nullable ints so an editor can show an empty value for
		/// an unset day, month or year.
		/// </summary>
		protected sealed class ContactPersonBinder : BinderBase<ContactPerson>
		{
			public ContactPersonBinder(ContactPerson source) : base(source) { }

			/// <summary>
			/// Each getter and setter converts through ToNullable and ToValue and writes straight
			/// to Source, so the binder holds no state of its own.
			/// </summary>
			public int? BornDay { get => Source.BornDay.ToNullable(); set => Source.BornDay = value.ToValue(); }
			public int? BornMonth { get => Source.BornMonth.ToNullable(); set => Source.BornMonth = value.ToValue(); }
			public int? BornYear { get => Source.BornYear.ToNullable(); set => Source.BornYear = value.ToValue(); }
		}
	}
}
