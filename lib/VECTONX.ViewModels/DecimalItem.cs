namespace VECTONX.ViewModels;

/// <summary>A number offered in a list, with its text.</summary>
public record DecimalItem(decimal Value, string FormattedValue);
