namespace BRATEREX.Enumerations;

/// <summary>Object types: the kinds of contacts and documents, as stored in IDObjectType.</summary>
public enum ObjectType
{
	ContactCompany = 1,
	ContactCompanyLite = 2,
	ContactPerson = 3,
	ContactPersonLite = 4,
	SaleFlowDocument = 10003,
}
