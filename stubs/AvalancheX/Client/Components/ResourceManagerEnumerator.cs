// Stand-in for the AvalancheX framework: looks texts up across the application's resource managers.
using System.Resources;

namespace AvalancheX.Client.Components;

public class ResourceManagerEnumerator
{
	private readonly ResourceManager[] _managers;

	public ResourceManagerEnumerator(params ResourceManager[] managers) => _managers = managers;

	/// <summary>The text of that name from the first resource manager that has it, else the name itself.</summary>
	public string GetString(string name) => _managers.Select(m => m.GetString(name)).FirstOrDefault(t => t != null) ?? name;
}
