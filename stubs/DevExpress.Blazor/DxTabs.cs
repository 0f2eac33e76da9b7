// Stand-in for the DevExpress tabs: Bootstrap nav tabs; a click makes a tab the active one.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace DevExpress.Blazor;

/// <summary>
/// Only the active index, its change callback and each tab's Text and TabIconCssClass are taken in
/// this stub; the DevExpress DxTabs has more parameters, such as the TabClick event.
/// </summary>
public class DxTabs : ComponentBase
{
	private readonly List<DxTab> tabs = new();

	[Parameter] public int ActiveTabIndex { get; set; }
	[Parameter] public EventCallback<int> ActiveTabIndexChanged { get; set; }
	[Parameter] public RenderFragment ChildContent { get; set; }

	internal void Add(DxTab tab) { tabs.Add(tab); StateHasChanged(); }
	internal void Remove(DxTab tab) { tabs.Remove(tab); StateHasChanged(); }

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<CascadingValue<DxTabs>>(0);
		builder.AddComponentParameter(1, "Value", this);
		builder.AddComponentParameter(2, "IsFixed", true);
		builder.AddComponentParameter(3, "ChildContent", ChildContent);
		builder.CloseComponent();
		builder.OpenElement(4, "ul");
		builder.AddAttribute(5, "class", "nav nav-tabs dx-tabs");
		for (int i = 0; i < tabs.Count; i++)
		{
			int index = i;
			builder.OpenElement(6, "li");
			builder.AddAttribute(7, "class", "nav-item");
			builder.OpenElement(8, "button");
			builder.AddAttribute(9, "type", "button");
			builder.AddAttribute(10, "class", index == ActiveTabIndex ? "nav-link active" : "nav-link");
			builder.AddAttribute(11, "onclick", EventCallback.Factory.Create(this, () => SelectAsync(index)));
			builder.OpenElement(12, "i");
			builder.AddAttribute(13, "class", tabs[i].TabIconCssClass + " me-1");
			builder.CloseElement();
			builder.AddContent(14, tabs[i].Text);
			builder.CloseElement();
			builder.CloseElement();
		}
		builder.CloseElement();
	}

	private async Task SelectAsync(int index)
	{
		ActiveTabIndex = index;
		await ActiveTabIndexChanged.InvokeAsync(index);
	}
}

public class DxTab : ComponentBase, IDisposable
{
	[CascadingParameter] private DxTabs Tabs { get; set; }
	[Parameter] public string Text { get; set; }
	[Parameter] public string TabIconCssClass { get; set; }

	protected override void OnInitialized() => Tabs.Add(this);
	public void Dispose() => Tabs.Remove(this);
}
