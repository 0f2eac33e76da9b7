// Stand-in for the AvalancheX framework: code lists (dials) read from the server's code tables.
using System.Collections;
using Server;

namespace AvalancheX.Tools
{
	public interface IDial : IEnumerable { }

	/// <summary>Items of a tree, each found by its ID.</summary>
	public interface ITreeCollection : IEnumerable
	{
		/// <summary>The item of that ID, or null (above the root).</summary>
		object GetItem(int id);
	}

	/// <summary>One entry of a code list.</summary>
	public class DialEntry
	{
		public int ID { get; set; }
		public string Code { get; set; }
		public string Name { get; set; }
		public string DisplayText { get; set; }
	}

	/// <summary>A code list of typed entries.</summary>
	public class Dial<T> : List<T>, IDial where T : DialEntry
	{
		public Dial(IEnumerable<T> entries) : base(entries) { }

		/// <summary>The first entry whose field (ID, Code, Name or another field of the entry) equals value, else null.</summary>
		public T GetEntry(string field, object value)
		{
			var property = typeof(T).GetProperty(field) ?? throw new ArgumentException($"A dial entry has no field {field}.", nameof(field));
			return this.FirstOrDefault(e => Equals(property.GetValue(e), value));
		}
	}

	public class Dial : Dial<DialEntry>
	{
		public Dial(IEnumerable<DialEntry> entries) : base(entries) { }

		/// <summary>A new list of the same entries, with an empty entry (ID int.MinValue) first when asked.</summary>
		public Dial GetShallowCopy(bool withEmptyEntry) =>
			new((withEmptyEntry ? new[] { new DialEntry { ID = int.MinValue, Name = string.Empty, DisplayText = string.Empty } } : Enumerable.Empty<DialEntry>()).Concat(this));
	}

	/// <summary>A print template of an object type.</summary>
	public class ObjectTypePrintDialEntry
	{
		public int IDObjectType { get; init; }
		public string Code { get; init; }
		/// <summary>The template's name; "ID:x" stands for the resource text "tx".</summary>
		public string Name { get; init; }
		public bool IsDefault { get; init; }
	}

	/// <summary>The print templates of all object types (code list "ObjectTypePrintX").</summary>
	public class ObjectTypePrintDial : List<ObjectTypePrintDialEntry>, IDial
	{
		public ObjectTypePrintDial(IEnumerable<ObjectTypePrintDialEntry> entries) : base(entries) { }
	}
}

namespace AvalancheX.Components
{
	using AvalancheX.Tools;

	public static class ToolSupport
	{
		/// <summary>Loads the code list of that code from the server's code table of the same name.</summary>
		public static Task<IDial> GetDialAsync(string code) => Task.FromResult<IDial>(code == "ObjectTypePrintX"
			? new ObjectTypePrintDial(Database.Current[code].Rows.Select(r => new ObjectTypePrintDialEntry
			{
				IDObjectType = r.GetInt("IDObjectType"),
				Code = r.GetString("Code"),
				Name = r.GetString("Name"),
				IsDefault = r.GetBool("IsDefault"),
			}))
			: new Dial(Database.Current[code].Rows.Select(r => new DialEntry
			{
				ID = r.ID,
				Code = r.GetString("Code"),
				Name = r.GetString("Name"),
				DisplayText = r.GetString("DisplayText") ?? r.GetString("Name"),
			})));
	}
}
