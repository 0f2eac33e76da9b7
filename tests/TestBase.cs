using BRATEREX.WebClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Server;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BRATEREX.WebClient.Tests;

/// <summary>A bunit context with the app's own registration over the seed's code tables.</summary>
public abstract class TestBase : BunitContext
{
	protected TestBase()
	{
		var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
		{
			["User:Name"] = "Tester",
			["User:IDOwner"] = "1",
			["User:IDBranch"] = "1",
		}).Build();
		Services.AddTyreServiceClient(configuration);
	}

	protected static Database Db => Database.Current;

	/// <summary>Opens a view through the app's view service in a rendered dialog host.</summary>
	protected (IRenderedComponent<AvalancheX.WasmClient.Components.ViewHost> Host, Task<object> Result) ShowView(string viewName, AvalancheX.ParameterMap parameters)
	{
		var host = Render<AvalancheX.WasmClient.Components.ViewHost>();
		var result = Services.GetRequiredService<AvalancheX.Client.Interfaces.IViewService>().ShowView(new(viewName, parameters));
		host.WaitForElement(".av-view");
		return (host, result);
	}

	/// <summary>The first grid (the list) reports that its selection was cleared.</summary>
	protected static Task ClearSelection(IRenderedComponent<Microsoft.AspNetCore.Components.IComponent> cut) =>
		cut.InvokeAsync(() => cut.FindComponent<DevExpress.Blazor.DxGrid>().Instance.SelectedDataItemChanged.InvokeAsync(null));

	/// <summary>Runs one tick of a page's refresh timer and gives the timer.</summary>
	protected static System.Timers.Timer Tick(object page)
	{
		var type = page.GetType().BaseType;
		var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
		var timer = (System.Timers.Timer)type.GetField("_timer", flags).GetValue(page);
		type.GetMethod("_timer_Elapsed", flags).Invoke(page, new object[] { null, null });
		return timer;
	}

	protected static int Insert(string table, object values)
	{
		var row = new Row();
		foreach (var p in values.GetType().GetProperties()) row[p.Name] = p.GetValue(values);
		return Db[table].Insert(row);
	}
}
