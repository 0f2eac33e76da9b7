/*
 * Base for stored contacts, whose properties live in StoredObject's store. GetPartnerAsync reads a
 * Contact row from Database.Current and hands it to the person or the company loader according to
 * its object type. Store writes to the same Contact table.
 */
using BRATEREX.Enumerations;
using Server;
using VECTONX.Library.Sale;

namespace VECTONX.Library.Core;

/// <summary>A contact: a company, a person or a vehicle.</summary>
public abstract class Contact : StoredObject
{
	public int IDContact => StoredID;
	/// <summary>
	/// Only subclasses set the type, as ContactPerson does in its constructor; the type decides
	/// which loader GetPartnerAsync picks.
	/// </summary>
	public int IDObjectType { get => GetProperty(int.MinValue); protected set => SetProperty(value); }
	public string Name { get => GetProperty<string>(); set => SetProperty(value); }
	public string AltName { get => GetProperty<string>(); set => SetProperty(value); }
	public string Street { get => GetProperty<string>(); set => SetProperty(value); }
	public string HouseNum { get => GetProperty<string>(); set => SetProperty(value); }
	public string District { get => GetProperty<string>(); set => SetProperty(value); }
	public string Zip { get => GetProperty<string>(); protected set => SetProperty(value); }
	public string City { get => GetProperty<string>(); set => SetProperty(value); }
	public string NumID { get => GetProperty<string>(); set => SetProperty(value); }
	public int IDCountry { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public string NumTax { get => GetProperty<string>(); set => SetProperty(value); }
	public string NumReg { get => GetProperty<string>(); set => SetProperty(value); }
	public string NumVATSK { get => GetProperty<string>(); set => SetProperty(value); }
	public string Phone { get => GetProperty<string>(); set => SetProperty(value); }
	public string Note { get => GetProperty<string>(); set => SetProperty(value); }
	public int IDPartnerType { get => GetProperty(int.MinValue); set => SetProperty(value); }
	/// <summary>
	/// Defaults to an empty array, so IsCustomer is false for a contact with no roles.
	/// </summary>
	public int[] IDRoleList { get => GetProperty(Array.Empty<int>()); set => SetProperty(value); }

	/// <summary>Whether the partner holds the customer role.</summary>
	public bool IsCustomer => IDRoleList.Contains((int)ContactRoleEnum.Customer);

	/// <summary>Reads the company or the person of a partner.</summary>
	public static async Task<Contact> GetPartnerAsync(int idContact)
	{
		// An unknown ID throws KeyNotFoundException rather than returning null.
		var row = Database.Current["Contact"].Get(idContact) ?? throw new KeyNotFoundException($"Contact {idContact} does not exist.");
		// ContactPerson and ContactPersonLite rows load as persons; every other object type goes
		// to ContactCompany.
		return (ObjectType)row.GetInt(nameof(IDObjectType)) is ObjectType.ContactPerson or ObjectType.ContactPersonLite
			? await ContactPerson.GetAsync(row)
			: await ContactCompany.GetAsync(row);
	}

	/// <summary>Stores the contact in the server's contact table; a new one gets its ID.</summary>
	protected void Store(Row row) => Store(Database.Current["Contact"], row);
}
