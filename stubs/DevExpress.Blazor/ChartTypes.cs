// Stand-in for the DevExpress chart: the value format of series labels and the settings a point customization callback changes.
using System.Globalization;

namespace DevExpress.Blazor;

/// <summary>How a chart element shows a value: divided by a unit, with a suffix and an optional number of decimals.</summary>
public sealed class ChartElementFormat
{
	private readonly double divisor;
	private readonly string suffix;
	private readonly int? precision;

	private ChartElementFormat(double divisor, string suffix, int? precision) => (this.divisor, this.suffix, this.precision) = (divisor, suffix, precision);

	/// <summary>In thousands with a K: 3500 shows as 3.5K, or 4K with precision 0.</summary>
	public static ChartElementFormat Thousands(int? precision = null) => new(1000, "K", precision);

	/// <summary>Tells formats apart, so a label draws again only when its format changed.</summary>
	internal string Key => $"{divisor}{suffix}{precision}";

	internal string Format(object value) => value is IConvertible number
		? (number.ToDouble(CultureInfo.InvariantCulture) / divisor).ToString(precision is int p ? "N" + p : "#,0.##", CultureInfo.CurrentCulture) + suffix
		: Support.Format(value, null);
}

/// <summary>What the chart hands its CustomizeSeriesPoint callback for each point before drawing it.</summary>
public sealed class ChartSeriesPointCustomizationSettings
{
	internal ChartSeriesPointCustomizationSettings(bool labelVisible) => PointLabel.Visible = labelVisible;

	public ChartPointLabelSettings PointLabel { get; } = new();
}

public sealed class ChartPointLabelSettings
{
	/// <summary>Whether the point shows its label; starts true when the series declares a label.</summary>
	public bool Visible { get; set; }
}
