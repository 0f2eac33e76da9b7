namespace VECTONX.Library.Sale;

/// <summary>Partner types, as stored in IDPartnerType.</summary>
public enum ObjectTypeEnum
{
	Client = 1001,
	Lead = 1003,
}

/// <summary>Roles a partner holds, as stored in IDRoleList.</summary>
public enum ContactRoleEnum
{
	Customer = 3010,
}

/// <summary>Attributes of an order, as stored in IDAttribute.</summary>
public enum OrderOutIDAttribute
{
	Pickup = 1,
}
