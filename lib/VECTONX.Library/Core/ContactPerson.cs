/*
 * Models a person contact. The constructor stamps the person object type, GetAsync fills a new
 * instance from a Contact row, and ValidateProperty checks the ranges of the birth day and month.
 */
using BRATEREX.Enumerations;
using Server;

namespace VECTONX.Library.Core;

/// <summary>A person: names, birth date in parts (each int.MinValue when unknown), gender and documents.</summary>
public class ContactPerson : Contact
{
	/// <summary>
	/// Every new person, Empty included, carries the person type, so once stored, GetPartnerAsync
	/// loads it back as a person.
	/// </summary>
	public ContactPerson() => IDObjectType = (int)ObjectType.ContactPerson;

	public string FirstName { get => GetProperty<string>(); set => SetProperty(value); }
	public string LastName { get => GetProperty<string>(); set => SetProperty(value); }
	public string Prefix { get => GetProperty<string>(); set => SetProperty(value); }
	public string Suffix { get => GetProperty<string>(); set => SetProperty(value); }
	public string MiddleName { get => GetProperty<string>(); set => SetProperty(value); }
	public string BornName { get => GetProperty<string>(); set => SetProperty(value); }
	public string BornNumber { get => GetProperty<string>(); set => SetProperty(value); }
	public string IdentificationCardNumber { get => GetProperty<string>(); set => SetProperty(value); }
	public string PassportNumber { get => GetProperty<string>(); set => SetProperty(value); }
	public string DrivingLicenceNumber { get => GetProperty<string>(); set => SetProperty(value); }
	public int BornDay { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public int BornMonth { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public int BornYear { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public int IDGenderType { get => GetProperty(int.MinValue); set => SetProperty(value); }

	/// <summary>A blank person, so the form can show before a person is chosen.</summary>
	public static ContactPerson Empty() => new();

	/// <summary>
	/// Fills a new person from the row with Load; nothing is awaited, so the task is already
	/// complete.
	/// </summary>
	internal static Task<ContactPerson> GetAsync(Row row)
	{
		var person = new ContactPerson();
		person.Load(row);
		return Task.FromResult(person);
	}

	/// <summary>
	/// Unset parts (int.MinValue) pass. BornDay 0 or 32 and BornMonth 13 each give a message, while
	/// 15 and 12 pass. BornYear and the other properties are not checked here.
	/// </summary>
	protected override IEnumerable<string> ValidateProperty(string propertyName)
	{
		if (propertyName == nameof(BornDay) && BornDay != int.MinValue && BornDay is < 1 or > 31) yield return $"{GetFriendlyName(nameof(BornDay))} must be 1 to 31.";
		if (propertyName == nameof(BornMonth) && BornMonth != int.MinValue && BornMonth is < 1 or > 12) yield return $"{GetFriendlyName(nameof(BornMonth))} must be 1 to 12.";
	}
}
