// Stand-in for the AvalancheX framework: opening views (forms) by name in the dialog host.
using System.Reflection;
using Microsoft.AspNetCore.Components;

namespace AvalancheX.Client.Interfaces;

/// <summary>What to open: the view's name (its class name) and its component parameters.</summary>
public class ViewCriteria
{
	public ViewCriteria(string viewName, ParameterMap parameters)
	{
		ViewName = viewName;
		Parameters = parameters ?? new ParameterMap();
	}

	public string ViewName { get; }
	public ParameterMap Parameters { get; }
}

public interface IViewService
{
	/// <summary>Opens the view in a dialog; the task ends with its result when it closes (null when cancelled).</summary>
	Task<object> ShowView(ViewCriteria criteria);

	/// <summary>Closes the topmost open view with that result.</summary>
	void SetResult(object result);
}

/// <summary>The views that can be opened, by class name.</summary>
public sealed class ViewRegistry
{
	private readonly Dictionary<string, Type> _views = new();

	public ViewRegistry Register(Assembly assembly)
	{
		foreach (var type in assembly.GetTypes().Where(t => typeof(IComponent).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition))
			_views.TryAdd(type.Name, type);
		return this;
	}

	public Type Get(string viewName) => _views.TryGetValue(viewName, out var type) ? type : throw new KeyNotFoundException($"No view is named {viewName}.");
}

public sealed class OpenView
{
	public Type Type { get; init; }
	public IDictionary<string, object> Parameters { get; init; }
	internal TaskCompletionSource<object> Completion { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
}

/// <summary>The views open in one circuit, topmost last; the dialog host draws them.</summary>
public sealed class ViewService : IViewService
{
	private readonly ViewRegistry _registry;

	public ViewService(ViewRegistry registry) => _registry = registry;

	public List<OpenView> Views { get; } = new();
	public event Action Changed;

	public Task<object> ShowView(ViewCriteria criteria)
	{
		var view = new OpenView { Type = _registry.Get(criteria.ViewName), Parameters = criteria.Parameters };
		Views.Add(view);
		Changed?.Invoke();
		return view.Completion.Task;
	}

	public void SetResult(object result) => Close(Views.LastOrDefault(), result);

	public void Close(OpenView view, object result)
	{
		if (view == null || !Views.Remove(view)) return;
		Changed?.Invoke();
		view.Completion.TrySetResult(result);
	}
}
