using AvalancheX.Business;
using Server;

namespace VECTONX.Library.BELSADEX.Item;

/// <summary>Tyre dimensions to choose from: the rim sizes, and for a rim the widths with their profiles
/// (ItemPneuDimensionX).</summary>
public class ItemPneuDimensionSelector
{
	private readonly List<Row> _rows;
	private readonly Dictionary<string, ItemPneuDimensionPropMatrix> _matrices = new();

	private ItemPneuDimensionSelector(List<Row> rows) => _rows = rows;

	public static Task<ItemPneuDimensionSelector> GetAsync() => Task.FromResult(new ItemPneuDimensionSelector(Database.Current["ItemPneuDimensionX"].Rows.ToList()));

	/// <summary>The rim sizes, e.g. "16" for R16.</summary>
	public IEnumerable<string> ItemPneuDimensionQuickList => _rows.Select(r => r.GetString("Rim")).Distinct()
		.Select(rim => rim.TrimStart('R')).OrderBy(rim => decimal.TryParse(rim, out var size) ? size : decimal.MaxValue);

	/// <summary>The matrix last asked for.</summary>
	public ItemPneuDimensionPropMatrix CurrentItemPneuDimensionPropMatrix { get; private set; }

	/// <summary>Makes the matrix of the rim (e.g. "R16") the current one; a matrix shown before keeps its widths.</summary>
	public void EnsureItemPneuDimensionPropMatrix(string rim)
	{
		if (!_matrices.TryGetValue(rim, out var matrix))
			_matrices[rim] = matrix = new ItemPneuDimensionPropMatrix(rim, _rows.Where(r => r.GetString("Rim") == rim));
		CurrentItemPneuDimensionPropMatrix = matrix;
	}
}

/// <summary>The widths of one rim with their profiles: the common widths first, all narrower or wider ones on demand.</summary>
public class ItemPneuDimensionPropMatrix
{
	private readonly List<ItemPneuWidthItem> _widths;
	private int _first, _last;

	internal ItemPneuDimensionPropMatrix(string rim, IEnumerable<Row> rows)
	{
		Dimension = rim;
		_widths = rows.OrderBy(r => decimal.TryParse(r.GetString("Width"), out var width) ? width : 0)
			.Select(r => new ItemPneuWidthItem(r.GetString("Width"), ValueConverter.To<string[]>(r["ProfileList"]) ?? Array.Empty<string>(), r.GetBool("IsCommon"))).ToList();
		_first = _widths.FindIndex(w => w.IsCommon);
		_last = _widths.FindLastIndex(w => w.IsCommon);
		if (_first < 0) (_first, _last) = (0, _widths.Count - 1);
	}

	/// <summary>The rim, e.g. "R16".</summary>
	public string Dimension { get; }

	public IEnumerable<ItemPneuWidthItem> CurrentWidthList => _widths.Skip(_first).Take(_last - _first + 1);

	public bool CanPrependWidthItems => _first > 0;
	public bool CanAppendWidthItems => _last < _widths.Count - 1;

	public void PrependAllWidthListItems() => _first = 0;
	public void AppendAllWidthListItems() => _last = _widths.Count - 1;
}

/// <summary>A tyre width with the profiles made in it.</summary>
public record ItemPneuWidthItem(string Width, IEnumerable<string> ProfileList, bool IsCommon);
