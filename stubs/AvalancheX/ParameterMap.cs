// Stand-in for the AvalancheX framework: named values handed to a view model's InitializeAsync or to a view.
namespace AvalancheX;

public class ParameterMap : Dictionary<string, object>
{
	public ParameterMap() { }
	public ParameterMap(int capacity) : base(capacity) { }

	/// <summary>The value of that name converted to T, or fallback when it is missing.</summary>
	public T Get<T>(string name, T fallback = default) => TryGetValue(name, out var value) && value is T t ? t : fallback;
}
