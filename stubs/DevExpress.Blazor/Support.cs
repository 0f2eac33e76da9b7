// Stand-in for the DevExpress Blazor UI suite: value formatting and parsing shared by the editors and the grid.
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.AspNetCore.Components.Forms;

namespace DevExpress.Blazor;

internal static class Support
{
	public static string Format(object value, string format)
	{
		if (value == null) return string.Empty;
		if (string.IsNullOrEmpty(format)) return value is bool b ? (b ? "✓" : string.Empty) : Convert.ToString(value, CultureInfo.CurrentCulture);
		if (format.Contains("{0")) return string.Format(CultureInfo.CurrentCulture, format, value);
		return value is IFormattable f ? f.ToString(format, CultureInfo.CurrentCulture) : value.ToString();
	}

	/// <summary>Parses input text into T (string, numbers, dates, nullable or not); false when it does not parse.</summary>
	public static bool TryParse<T>(string text, out T value)
	{
		var ok = TryParse(text, typeof(T), out var parsed);
		value = ok && parsed != null ? (T)parsed : default;
		return ok;
	}

	public static bool TryParse(string text, Type target, out object value)
	{
		value = null;
		var type = Nullable.GetUnderlyingType(target) ?? target;
		if (string.IsNullOrWhiteSpace(text))
			return target == typeof(string) || Nullable.GetUnderlyingType(target) != null;
		try
		{
			value = type == typeof(string) ? text
				: type == typeof(DateTime) ? DateTime.Parse(text, CultureInfo.InvariantCulture)
				: Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
			return true;
		}
		catch (Exception ex) when (ex is FormatException or OverflowException or InvalidCastException)
		{
			return false;
		}
	}

	public static string ToInvariant(object value) => value switch
	{
		null => string.Empty,
		DateTime d => d.ToString("yyyy-MM-ddTHH:mm", CultureInfo.InvariantCulture),
		IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
		_ => value.ToString(),
	};

	private static readonly Dictionary<(Type, string), PropertyInfo> Properties = new();

	/// <summary>Reads the property of that name (dots for nested properties); null when there is none.</summary>
	public static object GetValue(object item, string fieldName)
	{
		foreach (var part in (fieldName ?? string.Empty).Split('.'))
		{
			if (item == null) return null;
			PropertyInfo p;
			lock (Properties)
			{
				if (!Properties.TryGetValue((item.GetType(), part), out p))
					Properties[(item.GetType(), part)] = p = item.GetType().GetProperty(part);
			}
			if (p == null) return null;
			item = p.GetValue(item);
		}
		return item;
	}

	public static FieldIdentifier? Field(LambdaExpression expression) =>
		expression?.Body is MemberExpression { Expression: { } owner } m
			? new FieldIdentifier(Expression.Lambda(owner).Compile().DynamicInvoke(), m.Member.Name)
			: null;

	/// <summary>Tells the edit form that a bound field changed, so its validators run.</summary>
	public static void NotifyChanged(EditContext context, LambdaExpression expression)
	{
		if (context != null && Field(expression) is { } field) context.NotifyFieldChanged(field);
	}

	public static string ValidationCss(EditContext context, LambdaExpression expression) =>
		context != null && Field(expression) is { } field && context.GetValidationMessages(field).Any() ? " is-invalid" : string.Empty;
}
