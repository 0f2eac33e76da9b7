using BRATEREX.WebClient;
using Microsoft.Extensions.Configuration;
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

	protected static int Insert(string table, object values)
	{
		var row = new Row();
		foreach (var p in values.GetType().GetProperties()) row[p.Name] = p.GetValue(values);
		return Db[table].Insert(row);
	}
}
