// Stand-in for the AvalancheX framework: the signed-in user of the application.
using System.Security.Claims;

namespace AvalancheX;

/// <summary>The identity of the signed-in user, with the owner and branch the user works for.</summary>
public class ApplicationIdentity : ClaimsIdentity
{
	public ApplicationIdentity(string name, int idOwner, int idBranch) : base(new[] { new Claim(ClaimTypes.Name, name) }, "StandIn")
	{
		IDOwner = idOwner;
		IDBranch = idBranch;
	}

	public int IDOwner { get; }
	public int IDBranch { get; }
}

public class ApplicationPrincipal : ClaimsPrincipal
{
	public ApplicationPrincipal(ApplicationIdentity identity) : base(identity) => Identity = identity;
	public new ApplicationIdentity Identity { get; }
}

public static class ApplicationContext
{
	public static ApplicationPrincipal User { get; set; }
}
