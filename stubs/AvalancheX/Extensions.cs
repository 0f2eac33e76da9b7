// Stand-in for the AvalancheX framework: the MinValue convention (MinValue = no value) for editors.
namespace AvalancheX.Extensions;

public static class ValueExtensions
{
	public static int? ToNullable(this int value) => value == int.MinValue ? null : value;
	public static int ToValue(this int? value) => value ?? int.MinValue;
	public static decimal? ToNullable(this decimal value) => value == decimal.MinValue ? null : value;
	public static decimal ToValue(this decimal? value) => value ?? decimal.MinValue;
	public static DateTime? ToNullable(this DateTime value) => value == DateTime.MinValue ? null : value;
	public static DateTime ToValue(this DateTime? value) => value ?? DateTime.MinValue;

	/// <summary>The value in that format; no value gives an empty text.</summary>
	public static string ToSafeString(this int value, string format) => value == int.MinValue ? string.Empty : value.ToString(format);
	public static string ToSafeString(this DateTime value, string format) => value == DateTime.MinValue ? string.Empty : value.ToString(format);
	public static string ToSafeString(this decimal value, string format) => value == decimal.MinValue ? string.Empty : value.ToString(format);
}
