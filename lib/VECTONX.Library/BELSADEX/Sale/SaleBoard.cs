/*
 * Computes the sale board's figures from Database.Current. GetAsync picks the non-deleted
 * sale-flow orders, narrows them to open or closed as each panel needs, and groups the main order
 * lines by order. Each figure type then builds its rows through an internal Fetch from an order
 * and its lines, and every result is wrapped in a read-only BusinessListBase collection. Amounts
 * read as decimal.MinValue count as zero throughout, and nothing is awaited, so results come back
 * as completed tasks.
 */
using System.Globalization;
using AvalancheX.Business;
using BRATEREX.Enumerations;
using Server;
using VECTONX.Library.Sale;

namespace VECTONX.Library.BELSADEX.Sale;

/// <summary>The figures of the sale board, computed from the stored orders (not deleted), their lines and work sources.</summary>
public class SaleBoard
{
	/// <summary>The object types of the sales statistics: services and goods.</summary>
	public const int ObjectTypeService = 2001, ObjectTypeGoods = 2020;

	public OrderOutOpenedByFlagTotalsCollection OrderOutOpenedByFlagTotalsCollection { get; private init; }
	public OrderOutFlowOpenedByWebShopCollection OrderOutFlowOpenedByWebShopCollection { get; private init; }
	/// <summary>The web shop the totals panel shows: the one with the most open lines.</summary>
	public int IDWebShopOrderOutFlowOpenedTotals { get; private init; } = int.MinValue;
	public OrderOutOutputCollection OrderOutOutputCollection { get; private init; }
	public MechanicOrdersTotalsCollection MechanicOrdersTotalsCollection { get; private init; }
	public FlowDebtInvoiceByDateRangeTotalsCollection FlowDebtInvoiceByDateRangeTotalsCollection { get; private init; }
	public SaleStatisticsByObjectTypeCollection SaleStatisticsByObjectTypeCollection { get; private init; }

	/// <summary>
	/// Reads the static database synchronously; each call builds a fresh board from the data as it
	/// stands at that moment.
	/// </summary>
	public static Task<SaleBoard> GetAsync()
	{
		var db = Database.Current;
		// Orders are Doc rows of the sale-flow object type in any state but deleted; the closed
		// and the open orders are both taken from this list.
		var orders = db["Doc"].Rows.Where(r => r.GetInt("IDObjectType") == (int)ObjectType.SaleFlowDocument && r.GetInt("IDState") != OrderOut.StateDeleted).ToList();
		var open = orders.Where(r => r.GetInt("IDState") == OrderOut.StateOpen).ToList();
		// A line counts when IsMainFlow is true or the column is absent. The lookup returns an
		// empty sequence for an order with no lines, so the uses below need no null check.
		var lines = db["OrderOutFlow"].Rows.Where(l => l.GetBool("IsMainFlow") || !l.ContainsKey("IsMainFlow")).ToLookup(l => l.GetInt("IDDoc"));
		// Only open orders whose IDWebShop is set (not int.MinValue) contribute, with one entry
		// per line.
		var webShopLines = open.Where(o => o.GetInt("IDWebShop") != int.MinValue).SelectMany(o => lines[o.ID].Select(l => OrderOutFlowOpenedByWebShop.Fetch(db, o, l))).ToList();
		// The shop for the totals panel is the one with the most lines, ties going to the lowest
		// ID: shops 3 and 1 with four lines each give 1, and no web-shop lines give int.MinValue.
		// Output uses closed orders, debt uses open orders, mechanic totals use every listed
		// order, and statistics follow order date.
		return Task.FromResult(new SaleBoard
		{
			OrderOutOpenedByFlagTotalsCollection = new(open.GroupBy(OrderOut.WorkFlagOf).OrderBy(g => g.Key).Select(g => new OrderOutOpenedByFlagTotals { DocFlag = g.Key, Count = g.Count() })),
			OrderOutFlowOpenedByWebShopCollection = new(webShopLines),
			IDWebShopOrderOutFlowOpenedTotals = webShopLines.GroupBy(l => l.IDWebShop).OrderByDescending(g => g.Count()).ThenBy(g => g.Key).Select(g => g.Key).DefaultIfEmpty(int.MinValue).First(),
			OrderOutOutputCollection = new(orders.Where(o => o.GetInt("IDState") == OrderOut.StateClosed).Select(o => OrderOutOutput.Fetch(db, o))),
			MechanicOrdersTotalsCollection = new(orders.SelectMany(o => MechanicOrdersTotals.Fetch(db, o, lines[o.ID]))),
			FlowDebtInvoiceByDateRangeTotalsCollection = FlowDebtInvoiceByDateRangeTotalsCollection.Fetch(open),
			SaleStatisticsByObjectTypeCollection = new(orders.OrderBy(o => o.GetDateTime("DocDate")).SelectMany(o => lines[o.ID].Select(l => SaleStatisticsByObjectType.Fetch(o, l)))),
		});
	}
}

/// <summary>How many open orders have a work flag.</summary>
public class OrderOutOpenedByFlagTotals
{
	public int DocFlag { get; init; }
	public int Count { get; init; }
}

/// <summary>
/// Read-only list of flag counts, one per distinct work flag, in ascending flag order.
/// </summary>
public class OrderOutOpenedByFlagTotalsCollection : BusinessListBase<OrderOutOpenedByFlagTotals>
{
	public OrderOutOpenedByFlagTotalsCollection(IEnumerable<OrderOutOpenedByFlagTotals> items) : base(items) => IsReadOnly = true;
}

/// <summary>A line of an open web-shop order.</summary>
public class OrderOutFlowOpenedByWebShop
{
	public int IDDoc { get; init; }
	public string DocNumber { get; init; }
	public int IDWebShop { get; init; }
	public string WebShopName { get; init; }
	public string WebShopLogo { get; init; }
	/// <summary>
	/// False when the logo is null or empty.
	/// </summary>
	public bool HasWebShopLogo => !string.IsNullOrEmpty(WebShopLogo);
	public decimal Amount { get; init; }
	public string Description { get; init; }
	public string B2CFlowStateCode { get; init; }
	/// <summary>The delivery date of the order, else its date.</summary>
	public DateTime Date { get; init; }
	public int DocFlag { get; init; }
	public bool IsPickup { get; init; }
	/// <summary>Amount x the line's reward; decimal.MinValue while the line has no reward set.</summary>
	public decimal Reward { get; init; }

	/// <summary>
	/// Builds one row from an open web-shop order and one of its lines; the shop row may be
	/// missing, which leaves name and logo null.
	/// </summary>
	internal static OrderOutFlowOpenedByWebShop Fetch(Database db, Row order, Row line)
	{
		var shop = db["ContactWebShopSettingX"].Get(order.GetInt("IDWebShop"));
		var rewardUnit = line.GetDecimal(nameof(OrderOutFlow.RewardUnit));
		// A missing amount (decimal.MinValue) counts as 0, so the reward of such a line is 0
		// rather than unset.
		var amount = line.GetDecimal(nameof(OrderOutFlow.Amount)) is var a && a != decimal.MinValue ? a : 0;
		// The description prefers a non-empty ItemNameAlt. Reward rounds to two places with the
		// default to-even midpoint rule: amount 0.5 times reward unit 0.05 is 0.025, stored as
		// 0.02.
		return new OrderOutFlowOpenedByWebShop
		{
			IDDoc = order.ID,
			DocNumber = order.GetString("DocNumber"),
			IDWebShop = order.GetInt("IDWebShop"),
			WebShopName = shop?.GetString("Name"),
			WebShopLogo = shop?.GetString("Logo"),
			Amount = amount,
			Description = line.GetString(nameof(OrderOutFlow.ItemNameAlt)) is { Length: > 0 } alt ? alt : line.GetString(nameof(OrderOutFlow.ItemName)),
			B2CFlowStateCode = line.GetString(nameof(OrderOutFlow.B2CFlowStateCode)),
			Date = order.GetDateTime("DeliveryDate") is var delivery && delivery != DateTime.MinValue ? delivery : order.GetDateTime("DocDate"),
			DocFlag = OrderOut.WorkFlagOf(order),
			IsPickup = order.GetInt("IDAttribute") == (int)OrderOutIDAttribute.Pickup,
			Reward = rewardUnit == decimal.MinValue ? decimal.MinValue : Math.Round(amount * rewardUnit, 2),
		};
	}
}

public class OrderOutFlowOpenedByWebShopCollection : BusinessListBase<OrderOutFlowOpenedByWebShop>
{
	public OrderOutFlowOpenedByWebShopCollection(IEnumerable<OrderOutFlowOpenedByWebShop> items) : base(items) => IsReadOnly = true;
}

/// <summary>The output (total excl. VAT) of a closed order, by the customer and the customer's object type, in the
/// order's month.</summary>
public class OrderOutOutput
{
	public string Name { get; init; }
	public string ObjectTypeName { get; init; }
	public int Year { get; init; }
	public int Month { get; init; }
	public decimal Value { get; init; }

	/// <summary>
	/// Reads the customer and the customer's object type by ID. When either row is missing, its
	/// name is null, and a missing total counts as 0.
	/// </summary>
	internal static OrderOutOutput Fetch(Database db, Row order)
	{
		var customer = db["Contact"].Get(order.GetInt("IDContactCustomer"));
		var date = order.GetDateTime("DocDate");
		return new OrderOutOutput
		{
			Name = customer?.GetString("Name"),
			ObjectTypeName = db["ObjectTypeX"].Get(customer?.GetInt("IDObjectType") ?? int.MinValue)?.GetString("Name"),
			Year = date.Year,
			Month = date.Month,
			Value = order.GetDecimal("PriceTotalExclVAT") is var total && total != decimal.MinValue ? total : 0,
		};
	}
}

public class OrderOutOutputCollection : BusinessListBase<OrderOutOutput>
{
	public OrderOutOutputCollection(IEnumerable<OrderOutOutput> items) : base(items) => IsReadOnly = true;
	public static OrderOutOutputCollection Empty() => new(Enumerable.Empty<OrderOutOutput>());
}

/// <summary>The mechanics' reward (PriceUser) of the service lines a work source did, in the order's month ("yyyy-MM");
/// a line done by several work sources is shared out evenly.</summary>
public class MechanicOrdersTotals
{
	public string MechanicName { get; init; }
	public string MonthYear { get; init; }
	public decimal PriceUser { get; init; }

	/// <summary>
	/// For each line, the work source IDs come from IDWorkSourceList; when that converts to null
	/// there are none, and the line adds nothing. The reward is amount times reward unit, each
	/// clamped at 0, and each source gets an equal share rounded to two places. Example: amount 1
	/// and reward unit 10 with three sources give 3.33 each, 9.99 in all. The division runs only
	/// inside the loop over sources, so it never divides by zero.
	/// </summary>
	internal static IEnumerable<MechanicOrdersTotals> Fetch(Database db, Row order, IEnumerable<Row> lines) =>
		from line in lines
		let sources = ValueConverter.To<int[]>(line.GetValueOrDefault(nameof(OrderOutFlow.IDWorkSourceList))) ?? Array.Empty<int>()
		let reward = Math.Max(line.GetDecimal(nameof(OrderOutFlow.Amount)), 0) * Math.Max(line.GetDecimal(nameof(OrderOutFlow.RewardUnit)), 0)
		from source in sources
		select new MechanicOrdersTotals
		{
			// Null when no WorkSourceX row has that ID.
			MechanicName = db["WorkSourceX"].Get(source)?.GetString("Name"),
			MonthYear = order.GetDateTime("DocDate").ToString("yyyy-MM", CultureInfo.InvariantCulture),
			PriceUser = Math.Round(reward / sources.Length, 2),
		};
}

public class MechanicOrdersTotalsCollection : BusinessListBase<MechanicOrdersTotals>
{
	public MechanicOrdersTotalsCollection(IEnumerable<MechanicOrdersTotals> items) : base(items) => IsReadOnly = true;
	public static MechanicOrdersTotalsCollection Empty() => new(Enumerable.Empty<MechanicOrdersTotals>());
}

/// <summary>The open orders not yet invoiced, by age (days since the order's date) and currency: their total incl. VAT
/// and their count.</summary>
public class FlowDebtInvoiceByDateRangeTotals
{
	public string DateRange { get; init; }
	public int IDCurrency { get; init; }
	public decimal TotalPrice { get; init; }
	public int Count { get; init; }
}

public class FlowDebtInvoiceByDateRangeTotalsCollection : BusinessListBase<FlowDebtInvoiceByDateRangeTotals>
{
	/// <summary>
	/// Ranges must stay in ascending order, since a row takes the first range whose upper bound is
	/// at least its age. Age 45 falls in 31-60, and a negative age from a future date falls in
	/// 0-30. The last bound, int.MaxValue, makes First always succeed.
	/// </summary>
	private static readonly (int From, int To, string Name)[] Ranges = { (0, 30, "0-30 days"), (31, 60, "31-60 days"), (61, 90, "61-90 days"), (91, int.MaxValue, "over 90 days") };

	public FlowDebtInvoiceByDateRangeTotalsCollection(IEnumerable<FlowDebtInvoiceByDateRangeTotals> items) : base(items) => IsReadOnly = true;
	public static FlowDebtInvoiceByDateRangeTotalsCollection Empty() => new(Enumerable.Empty<FlowDebtInvoiceByDateRangeTotals>());

	/// <summary>
	/// Age is whole days from the order's DocDate to today's local date. Orders are grouped by
	/// range and currency, with a missing currency counting as 1, and sorted by currency, then by
	/// range start; only ranges that hold orders appear.
	/// </summary>
	internal static FlowDebtInvoiceByDateRangeTotalsCollection Fetch(IEnumerable<Row> openOrders) => new(
		from order in openOrders
		let age = (DateTime.Today - order.GetDateTime("DocDate").Date).Days
		let range = Ranges.First(r => age <= r.To)
		group order by (range.Name, range.From, IDCurrency: order.GetInt("IDCurrency") is var c && c != int.MinValue ? c : 1) into g
		orderby g.Key.IDCurrency, g.Key.From
		select new FlowDebtInvoiceByDateRangeTotals
		{
			// Negative or missing totals incl. VAT add 0 to the sum.
			DateRange = g.Key.Name,
			IDCurrency = g.Key.IDCurrency,
			TotalPrice = g.Sum(o => Math.Max(o.GetDecimal("PriceTotalInclVAT"), 0)),
			Count = g.Count(),
		});
}

/// <summary>The sales (total excl. VAT) of a line in the order's month, as a service (2001) or goods (2020).</summary>
public class SaleStatisticsByObjectType
{
	public string MonthName { get; init; }
	public int IDObjectType { get; init; }
	public decimal SalesPrice { get; init; }

	/// <summary>
	/// MonthName uses the current culture, so the same month reads differently per culture. The
	/// type is 2001 for service lines, else 2020. The price is amount times external unit price
	/// excl. VAT, each clamped at 0 and rounded to two places: amount 2 at 12.345 gives 24.69.
	/// </summary>
	internal static SaleStatisticsByObjectType Fetch(Row order, Row line) => new()
	{
		MonthName = order.GetDateTime("DocDate").ToString("MMM yyyy", CultureInfo.CurrentCulture),
		IDObjectType = line.GetBool(nameof(OrderOutFlow.IsService)) ? SaleBoard.ObjectTypeService : SaleBoard.ObjectTypeGoods,
		SalesPrice = Math.Round(Math.Max(line.GetDecimal(nameof(OrderOutFlow.Amount)), 0) * Math.Max(line.GetDecimal(nameof(OrderOutFlow.PriceUnitExclVATExternal)), 0), 2),
	};
}

public class SaleStatisticsByObjectTypeCollection : BusinessListBase<SaleStatisticsByObjectType>
{
	public SaleStatisticsByObjectTypeCollection(IEnumerable<SaleStatisticsByObjectType> items) : base(items) => IsReadOnly = true;
	public static SaleStatisticsByObjectTypeCollection Empty() => new(Enumerable.Empty<SaleStatisticsByObjectType>());
}
