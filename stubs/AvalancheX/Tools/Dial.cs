// Stand-in for the AvalancheX framework: code lists (dials) read from the server's code tables.
using System.Collections;
using Server;

namespace AvalancheX.Tools
{
	public interface IDial : IEnumerable { }

	/// <summary>One entry of a code list.</summary>
	public class DialEntry
	{
		public int ID { get; set; }
		public string Code { get; set; }
		public string Name { get; set; }
		public string DisplayText { get; set; }
	}

	public class Dial : List<DialEntry>, IDial
	{
		public Dial(IEnumerable<DialEntry> entries) : base(entries) { }

		/// <summary>The first entry whose field (ID, Code, Name or DisplayText) equals value, else null.</summary>
		public DialEntry GetEntry(string field, object value)
		{
			var property = typeof(DialEntry).GetProperty(field) ?? throw new ArgumentException($"A dial entry has no field {field}.", nameof(field));
			return this.FirstOrDefault(e => Equals(property.GetValue(e), value));
		}
	}
}

namespace AvalancheX.Components
{
	using AvalancheX.Tools;

	public static class ToolSupport
	{
		/// <summary>Loads the code list of that code from the server's code table of the same name.</summary>
		public static Task<IDial> GetDialAsync(string code) =>
			Task.FromResult<IDial>(new Dial(Database.Current[code].Rows.Select(r => new DialEntry
			{
				ID = r.ID,
				Code = r.GetString("Code"),
				Name = r.GetString("Name"),
				DisplayText = r.GetString("DisplayText") ?? r.GetString("Name"),
			})));
	}
}
