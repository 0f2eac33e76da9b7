// Stand-in for the DevExpress stacked bar series: registers with its chart and hands it one summarized value per argument.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace DevExpress.Blazor;

/// <summary>What a chart needs of its series, whatever their argument and value types.</summary>
internal interface IChartSeries<T>
{
	string Name { get; }
	DxChartSeriesLabel Label { get; }
	bool TryGetArgument(T item, out object argument);
	/// <summary>The series' stacked values at the argument: one summary, or each matching value when there is no summary method.</summary>
	IReadOnlyList<object> Segments(IEnumerable<T> data, object argument);
}

public class DxChartStackedBarSeries<T, TArgument, TValue> : ComponentBase, IDisposable, IChartSeries<T>, IChartLabelHost
{
	[CascadingParameter] internal DxChart<T> Chart { get; set; }

	[Parameter] public Expression<Func<T, TArgument>> ArgumentField { get; set; }
	[Parameter] public Expression<Func<T, bool>> Filter { get; set; }
	[Parameter] public string Name { get; set; }
	[Parameter] public Func<IEnumerable<TValue>, TValue> SummaryMethod { get; set; }
	[Parameter] public Expression<Func<T, TValue>> ValueField { get; set; }
	/// <summary>Holds the series label.</summary>
	[Parameter] public RenderFragment ChildContent { get; set; }

	private DxChartSeriesLabel label;
	private readonly Compiled<TArgument> argument = new();
	private readonly Compiled<bool> filter = new();
	private readonly Compiled<TValue> value = new();
	private string snapshot;

	protected override void OnInitialized() => Chart?.AddSeries(this);

	protected override void OnParametersSet()
	{
		// The chart draws before its series take new values, so it draws again when one that shapes the bars changed.
		var now = string.Join("|", Name, ArgumentField, Filter, ValueField, SummaryMethod?.Method);
		if (snapshot != null && snapshot != now) Chart?.SeriesChanged();
		snapshot = now;
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<CascadingValue<IChartLabelHost>>(0);
		builder.AddComponentParameter(1, "Value", this);
		builder.AddComponentParameter(2, "IsFixed", true);
		builder.AddComponentParameter(3, "ChildContent", ChildContent);
		builder.CloseComponent();
	}

	DxChartSeriesLabel IChartSeries<T>.Label => label;
	DxChartSeriesLabel IChartLabelHost.Label { get => label; set => label = value; }
	void IChartLabelHost.LabelChanged() => Chart?.SeriesChanged();

	bool IChartSeries<T>.TryGetArgument(T item, out object result)
	{
		var function = argument.Of(ArgumentField);
		result = function == null ? null : function(item);
		return function != null;
	}

	IReadOnlyList<object> IChartSeries<T>.Segments(IEnumerable<T> data, object at)
	{
		var argumentOf = argument.Of(ArgumentField);
		var valueOf = value.Of(ValueField);
		var matches = filter.Of(Filter);
		if (argumentOf == null || valueOf == null) return [];
		var values = data.Where(i => (matches == null || matches(i)) && Equals(argumentOf(i), at)).Select(valueOf).ToList();
		if (SummaryMethod == null) return values.Cast<object>().ToList();
		return values.Count == 0 ? [] : [SummaryMethod(values)];
	}

	public void Dispose() => Chart?.RemoveSeries(this);

	/// <summary>Compiles an expression once, again only when the caller hands a different one.</summary>
	private sealed class Compiled<TResult>
	{
		private Expression<Func<T, TResult>> source;
		private Func<T, TResult> function;

		public Func<T, TResult> Of(Expression<Func<T, TResult>> expression)
		{
			if (expression != source) (source, function) = (expression, expression?.Compile());
			return function;
		}
	}
}
