// Stand-in for the DevExpress pivot grid: the enumerations its fields are declared with.
namespace DevExpress.Blazor;

public enum PivotGridFieldArea { Row, Column, Data, Filter }
public enum PivotGridSummaryType { Sum, Count, Min, Max, Avg }
