using AvalancheX;
using AvalancheX.Client;
using AvalancheX.Tools;
using VECTONX.Library;
using VECTONX.Library.BELSADEX.Sale;
using VECTONX.Library.Sale;

namespace VECTONX.ViewModels.BELSADEX.Sale;

/// <summary>The sale board's figures with the code lists its panels name them by.</summary>
public class SaleBoardViewModel : ViewModelBase<SaleBoard>
{
	private List<DialEntry> _workFlagDial = new(), _b2cStateDial = new(), _objectTypeDial = new();
	private List<CurrencyEntry> _currencyDial = new();

	public Dial<WebShopEntry> ContactWebShopSettingDial { get; private set; } = new(Array.Empty<WebShopEntry>());

	public FlowDebtInvoiceByDateRangeTotalsCollection FlowDebtInvoiceByDateRangeTotalsCollection =>
		Model?.FlowDebtInvoiceByDateRangeTotalsCollection ?? FlowDebtInvoiceByDateRangeTotalsCollection.Empty();

	public override async Task InitializeAsync(ParameterMap parameters)
	{
		_workFlagDial = await CodeTable.GetAsync<DialEntry>("OrderOutWorkFlagX");
		_b2cStateDial = await CodeTable.GetAsync<DialEntry>("B2COrderStateX");
		_objectTypeDial = await CodeTable.GetAsync<DialEntry>("ObjectTypeX");
		_currencyDial = await CodeTable.GetAsync<CurrencyEntry>("CurrencyX");
		ContactWebShopSettingDial = new(await CodeTable.GetAsync<WebShopEntry>("ContactWebShopSettingX"));
		Model = await SaleBoard.GetAsync();
	}

	/// <summary>Computes the figures again, on the context of the board that asked for them first.</summary>
	public Task RefreshModelAsync() => RunBusyOnFormContextAsync(async () => Model = await SaleBoard.GetAsync());

	public string GetWorkFlagName(int docFlag) => _workFlagDial.FirstOrDefault(f => f.ID == docFlag)?.Name;
	public string GetWorkFlagCode(int docFlag) => _workFlagDial.FirstOrDefault(f => f.ID == docFlag)?.Code;
	public string GetB2COrderStateName(string code) => _b2cStateDial.FirstOrDefault(s => s.Code == code)?.Name;
	public string GetCurrencySymbol(int idCurrency) => _currencyDial.FirstOrDefault(c => c.ID == idCurrency)?.SG;
	public string GetObjectTypeName(int idObjectType) => _objectTypeDial.FirstOrDefault(t => t.ID == idObjectType)?.Name;

	/// <summary>The caption of a figure's field (the view models' texts, "SaleBoard_&lt;name&gt;"), else the name.</summary>
	public string GetResourceString(string name) => Properties.Resources.Get("SaleBoard_" + name) ?? name;
}
