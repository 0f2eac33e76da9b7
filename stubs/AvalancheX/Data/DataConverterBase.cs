// Stand-in for the AvalancheX framework: two-way value converters, one instance each.
namespace AvalancheX.Data;

public abstract class DataConverterBase<TSelf, TSource, TTarget> where TSelf : DataConverterBase<TSelf, TSource, TTarget>, new()
{
	public static TSelf Instance { get; } = new();

	public abstract TTarget ConvertSource(TSource source);
	public abstract TSource ConvertTarget(TTarget target);
}
