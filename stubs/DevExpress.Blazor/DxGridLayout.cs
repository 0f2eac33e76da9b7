// Stand-in for the DevExpress grid layout: a CSS grid whose columns, rows and items are declared as child components.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace DevExpress.Blazor;

public class DxGridLayout : ComponentBase
{
	[Parameter] public RenderFragment Columns { get; set; }
	[Parameter] public RenderFragment Rows { get; set; }
	[Parameter] public RenderFragment Items { get; set; }
	[Parameter] public string ColumnSpacing { get; set; }
	[Parameter] public string RowSpacing { get; set; }
	[Parameter] public string CssClass { get; set; }

	internal readonly List<DxGridLayoutColumn> ColumnList = new();
	internal readonly List<DxGridLayoutRow> RowList = new();
	private string renderedStyle;

	private string Style => "display:grid"
		+ $";grid-template-columns:{string.Join(' ', ColumnList.Select(c => c.Width ?? "1fr"))}"
		+ $";grid-template-rows:{string.Join(' ', RowList.Select(r => r.Height ?? "1fr"))}"
		+ (ColumnSpacing == null ? null : $";column-gap:{ColumnSpacing}")
		+ (RowSpacing == null ? null : $";row-gap:{RowSpacing}");

	/// <summary>A column or row changed: draw the grid again when its template is no longer the drawn one.</summary>
	internal void DefinitionChanged()
	{
		if (renderedStyle != null && renderedStyle != Style) StateHasChanged();
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		renderedStyle = Style;
		builder.OpenComponent<CascadingValue<DxGridLayout>>(0);
		builder.AddComponentParameter(1, "Value", this);
		builder.AddComponentParameter(2, "IsFixed", true);
		builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b =>
		{
			b.AddContent(0, Columns);
			b.AddContent(1, Rows);
			b.OpenElement(2, "div");
			b.AddAttribute(3, "class", "dx-gridlayout " + CssClass);
			b.AddAttribute(4, "style", renderedStyle);
			b.AddContent(5, Items);
			b.CloseElement();
		}));
		builder.CloseComponent();
	}
}

/// <summary>Base of the column and row definitions: each registers with its layout and renders nothing.</summary>
public abstract class DxGridLayoutDefinition : ComponentBase, IDisposable
{
	[CascadingParameter] internal DxGridLayout Layout { get; set; }
	internal abstract void Register(bool add);

	protected override void OnInitialized() => Register(true);
	protected override void OnParametersSet() => Layout?.DefinitionChanged();
	public void Dispose() { Register(false); Layout?.DefinitionChanged(); }
}

public class DxGridLayoutColumn : DxGridLayoutDefinition
{
	[Parameter] public string Width { get; set; }
	internal override void Register(bool add) { if (add) Layout?.ColumnList.Add(this); else Layout?.ColumnList.Remove(this); }
}

public class DxGridLayoutRow : DxGridLayoutDefinition
{
	[Parameter] public string Height { get; set; }
	internal override void Register(bool add) { if (add) Layout?.RowList.Add(this); else Layout?.RowList.Remove(this); }
}

public class DxGridLayoutItem : ComponentBase
{
	[Parameter] public int Column { get; set; }
	[Parameter] public int Row { get; set; }
	[Parameter] public int ColumnSpan { get; set; } = 1;
	[Parameter] public int RowSpan { get; set; } = 1;
	[Parameter] public bool Visible { get; set; } = true;
	[Parameter] public string CssClass { get; set; }
	[Parameter] public RenderFragment Template { get; set; }

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		if (!Visible) return;
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", CssClass);
		builder.AddAttribute(2, "style", $"grid-column:{Column + 1} / span {ColumnSpan};grid-row:{Row + 1} / span {RowSpan};min-width:0;min-height:0");
		builder.AddContent(3, Template);
		builder.CloseElement();
	}
}
