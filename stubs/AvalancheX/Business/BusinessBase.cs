// Stand-in for the AvalancheX framework: the base of business objects (change tracking, rules, rights, captions).
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Resources;
using System.Runtime.CompilerServices;

namespace AvalancheX.Business;

/// <summary>Captions of properties: "&lt;Type&gt;_&lt;Property&gt;" from the resources of the library that owns the type
/// (base types are asked too), else the property name.</summary>
public static class FriendlyNames
{
	private static readonly Dictionary<System.Reflection.Assembly, ResourceManager> Managers = new();

	public static string Get(Type type, string propertyName)
	{
		for (var t = type; t != null && t.Assembly != typeof(FriendlyNames).Assembly && t != typeof(object); t = t.BaseType)
		{
			var text = Resources(t.Assembly)?.GetString($"{t.Name}_{propertyName}");
			if (text != null) return text;
		}
		return propertyName;
	}

	private static ResourceManager Resources(System.Reflection.Assembly assembly)
	{
		lock (Managers)
		{
			if (!Managers.TryGetValue(assembly, out var manager))
			{
				var name = assembly.GetName().Name + ".Properties.Resources";
				Managers[assembly] = manager = assembly.GetManifestResourceNames().Contains(name + ".resources") ? new ResourceManager(name, assembly) : null;
			}
			return manager;
		}
	}
}

public abstract class BusinessBase : INotifyPropertyChanged, INotifyDataErrorInfo
{
	private readonly Dictionary<string, List<string>> _errors = new();
	private readonly Dictionary<string, object> _values = new(StringComparer.OrdinalIgnoreCase);

	public event PropertyChangedEventHandler PropertyChanged;
	public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

	public bool IsNew { get; protected set; } = true;
	public bool IsDirty { get; protected set; }
	public bool IsReadOnly { get; set; }
	public bool IsValid => _errors.Count == 0;
	public bool HasErrors => !IsValid;

	public string GetFriendlyName(string propertyName) => FriendlyNames.Get(GetType(), propertyName);

	/// <summary>Whether the user may change that property; a read-only object allows none.</summary>
	public virtual bool CanWriteProperty(string propertyName) => !IsReadOnly;

	public IEnumerable GetErrors(string propertyName) =>
		string.IsNullOrEmpty(propertyName) ? _errors.Values.SelectMany(e => e).ToList()
		: _errors.TryGetValue(propertyName, out var list) ? list : Enumerable.Empty<string>();

	/// <summary>The broken rules of a property, as messages; none by default.</summary>
	protected virtual IEnumerable<string> ValidateProperty(string propertyName) => Enumerable.Empty<string>();

	protected bool SetProperty<TValue>(ref TValue field, TValue value, [CallerMemberName] string propertyName = null)
	{
		if (EqualityComparer<TValue>.Default.Equals(field, value)) return false;
		field = value;
		IsDirty = true;
		OnPropertyChanged(propertyName);
		return true;
	}

	protected void OnPropertyChanged(string propertyName)
	{
		var errors = ValidateProperty(propertyName).ToList();
		if (errors.Count > 0 || _errors.ContainsKey(propertyName))
		{
			if (errors.Count > 0) _errors[propertyName] = errors; else _errors.Remove(propertyName);
			ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
		}
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}

	/// <summary>A property kept in the object's value store; fallback while it holds none.</summary>
	protected T GetProperty<T>(T fallback = default, [CallerMemberName] string propertyName = null) =>
		_values.TryGetValue(propertyName, out var value) && value != null ? ValueConverter.To<T>(value) : fallback;

	protected void SetProperty<T>(T value, [CallerMemberName] string propertyName = null)
	{
		if (_values.TryGetValue(propertyName, out var old) && Equals(ValueConverter.To<T>(old), value)) return;
		_values[propertyName] = value;
		IsDirty = true;
		OnPropertyChanged(propertyName);
	}

	/// <summary>The value store, as stored values by property name.</summary>
	protected IReadOnlyDictionary<string, object> StoredValues => _values;

	/// <summary>Fills the value store from stored values, without marking the object changed.</summary>
	protected void LoadValues(IEnumerable<KeyValuePair<string, object>> values)
	{
		foreach (var (name, value) in values) _values[name] = value;
	}

	/// <summary>Checks the rules of every property, as after a fetch or for a new object.</summary>
	protected void CheckRules()
	{
		foreach (var property in GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0))
		{
			var errors = ValidateProperty(property.Name).ToList();
			if (errors.Count == 0 && !_errors.Remove(property.Name)) continue;
			if (errors.Count > 0) _errors[property.Name] = errors;
			ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(property.Name));
		}
	}

	/// <summary>Marks a fetched object as stored and unchanged.</summary>
	protected void MarkOld()
	{
		IsNew = false;
		IsDirty = false;
	}
}

/// <summary>Converts stored values (numbers, texts, arrays) to a property's type.</summary>
public static class ValueConverter
{
	public static T To<T>(object value)
	{
		if (value is T t) return t;
		if (value == null) return default;
		var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
		if (type.IsArray && value is System.Collections.IEnumerable items)
		{
			var element = type.GetElementType();
			var list = items.Cast<object>().Select(i => Convert.ChangeType(i, element, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
			var array = Array.CreateInstance(element, list.Length);
			Array.Copy(list, array, list.Length);
			return (T)(object)array;
		}
		if (type == typeof(DateTime) && value is string text) return (T)(object)DateTime.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		return (T)Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
	}
}

/// <summary>A list of business objects; captions are those of the item type.</summary>
public abstract class BusinessListBase<TItem> : ObservableCollection<TItem>
{
	protected BusinessListBase() { }
	protected BusinessListBase(IEnumerable<TItem> items) : base(items) { }

	public bool IsReadOnly { get; set; }

	public string GetFriendlyName(string propertyName) => FriendlyNames.Get(typeof(TItem), propertyName);
}
