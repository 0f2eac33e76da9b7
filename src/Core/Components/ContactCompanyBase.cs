/*
 * A Blazor form for a company's contact data. It initializes its view model with an empty
 * parameter map, then on each parameter set passes the ContactCompany parameter to the view model
 * as its model. It also supplies input masks and placeholder text for the company number, tax
 * number and postal code, chosen by country.
 */
using System.Threading.Tasks;
using AvalancheX;
using AvalancheX.WasmClient.Components;
using Microsoft.AspNetCore.Components;
using VECTONX.Library.Core;
using VECTONX.ViewModels.BELSADEX.Core;

namespace BRATEREX.WebClient.Views.BELSADEX.Areas.Core.Components
{
	public class ContactCompanyBase : FormBase<ContactCompanyViewModel>
	{
		private const string DefaultMask = @"(\S{0,50})?";

		[Parameter] public VECTONX.Library.Core.ContactCompany ContactCompany { get; set; }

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
			// This runs after the base parameter handling and again on each parameter change, so
			// the view model shows whichever company was passed in last.
			ViewModel.Model = ContactCompany;
		}

		/// <summary>
		/// Each mask is wrapped in (...)? so an empty field also matches; any other country gets
		/// DefaultMask, which allows up to 50 non-space characters.
		/// </summary>
		protected string GetNumIDMask(int idCountry)
		{
			switch(idCountry)
			{
				case 53: //Czech rep
					return @"(\d{3,8})?";
				case 185: //Slovakia
					return @"(\d{8})?";
				default:
					return DefaultMask;
			}
		}

		protected string GetNumTaxMask(int idCountry)
		{
			switch(idCountry)
			{
				case 53: //Czech rep
					return @"(CZ\d{8,10})?";
				case 185: //Slovakia
					return @"(\d{10})?";
				default:
					return DefaultMask;
			}
		}

		protected string GetNumTaxNullText(int idCountry)
		{
			if(idCountry == 53) //Czech rep
				return "CZ";
			else
				return string.Empty;
		}

		protected string GetZIPMask(int idCountry)
		{
			switch(idCountry)
			{
				case 53: //Czech rep
				case 185: //Slovakia
					return @"(\d{3} ?\d{2})?";
				default:
					return DefaultMask;
			}
		}
	}
}
