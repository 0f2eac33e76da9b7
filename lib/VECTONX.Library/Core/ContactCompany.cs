using BRATEREX.Enumerations;
using Server;

namespace VECTONX.Library.Core;

/// <summary>A company: its registered data, legal form, region and VAT registration.</summary>
public class ContactCompany : Contact
{
	public ContactCompany()
	{
		IDObjectType = (int)ObjectType.ContactCompany;
		CheckRules();
		// A change of the VAT number's verification is a change of the company.
		VATNumData.PropertyChanged += (_, _) =>
		{
			IsDirty = true;
			OnPropertyChanged(nameof(VATNumData));
		};
	}

	public int IDLegalForm { get => GetProperty(int.MinValue); set => SetProperty(value); }
	public string LineOfBusiness { get => GetProperty<string>(); set => SetProperty(value); }
	public ContactRegion ContactRegion { get; } = new();
	public ContactVATNumCountry VATNumData { get; } = new();

	/// <summary>A blank company, so the form can show before a company is chosen.</summary>
	public static ContactCompany Empty() => new();

	internal static Task<ContactCompany> GetAsync(Row row)
	{
		var company = new ContactCompany();
		company.Load(row);
		company.ContactRegion.Region = row.GetString("Region");
		company.VATNumData.Load(row);
		return Task.FromResult(company);
	}

	/// <summary>Sets country and ZIP and looks up the region of that ZIP.</summary>
	public async Task SetRegionAsync(int idCountry, string zip)
	{
		IDCountry = idCountry;
		Zip = zip;
		ContactRegion.Region = await Registers.GetRegionAsync(idCountry, zip);
	}

	/// <summary>Fills the company from the company register's record of its company number; false when there is none.</summary>
	public async Task<bool> InitializeFromRegisterAsync()
	{
		var record = await Registers.GetCompanyAsync(NumID);
		if (record == null) return false;
		foreach (var name in new[] { nameof(Name), nameof(Street), nameof(HouseNum), nameof(District), nameof(City), nameof(NumTax), nameof(NumReg), nameof(LineOfBusiness) })
			GetType().GetProperty(name).SetValue(this, record.GetString(name));
		IDLegalForm = record.GetInt(nameof(IDLegalForm));
		await SetRegionAsync(record.GetInt(nameof(IDCountry)), record.GetString(nameof(Zip)));
		return true;
	}

	/// <summary>The partner company with that company number, or null.</summary>
	public static async Task<ContactCompany> FindByNumIDAsync(string numID)
	{
		var row = Database.Current["Contact"].Rows.FirstOrDefault(r => !string.IsNullOrEmpty(numID) && r.GetString(nameof(NumID)) == numID
			&& (ObjectType)r.GetInt(nameof(IDObjectType)) is ObjectType.ContactCompany or ObjectType.ContactCompanyLite);
		return row == null ? null : await GetAsync(row);
	}

	public Task<ContactCompany> SaveAsync()
	{
		var row = ToRow();
		row["Region"] = ContactRegion.Region;
		foreach (var (name, value) in VATNumData.Values) row[name] = value;
		Store(row);
		return Task.FromResult(this);
	}

	protected override IEnumerable<string> ValidateProperty(string propertyName)
	{
		if (propertyName == nameof(Name) && string.IsNullOrWhiteSpace(Name)) yield return $"{GetFriendlyName(nameof(Name))} is required.";
	}
}

/// <summary>The region a contact's ZIP lies in.</summary>
public class ContactRegion
{
	public string Region { get; set; }
}
