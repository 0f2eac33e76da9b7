// Stand-in for the AvalancheX framework: the key fields dials are searched by, and the dates of the business's time zone.
namespace AvalancheX.Tools;

public static class DialKey
{
	public const string ID = "ID";
}

public static class DateTimeSupport
{
	/// <summary>Today in Central European time (CET/CEST).</summary>
	public static DateTime CESTToday => TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, "Europe/Prague").Date;
}
