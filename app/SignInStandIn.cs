// Stand-in for the sign-in service: every request and every circuit is signed in as the user set in
// appsettings.json ("User": Name, IDOwner, IDBranch), the same user AvalancheX.ApplicationContext.User holds.
using System.Text.Encodings.Web;
using AvalancheX;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Options;

namespace BRATEREX.WebClient;

public class SignInStandInHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder)
	: AuthenticationHandler<AuthenticationSchemeOptions>(options, logger, encoder)
{
	public const string SchemeName = "StandIn";

	protected override Task<AuthenticateResult> HandleAuthenticateAsync() =>
		Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(ApplicationContext.User, SchemeName)));
}

public class SignInStandInStateProvider : AuthenticationStateProvider
{
	public override Task<AuthenticationState> GetAuthenticationStateAsync() => Task.FromResult(new AuthenticationState(ApplicationContext.User));
}
