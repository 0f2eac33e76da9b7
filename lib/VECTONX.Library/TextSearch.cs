namespace VECTONX.Library;

/// <summary>How the lists search a typed text.</summary>
internal static class TextSearch
{
	/// <summary>The value contains the text, spaces and case ignored; an empty text matches every value.</summary>
	public static bool Contains(string value, string text) =>
		Normalize(value).Contains(Normalize(text), StringComparison.OrdinalIgnoreCase);

	private static string Normalize(string text) => (text ?? string.Empty).Replace(" ", string.Empty);
}
