/*
 * Prepares what the views use before the host is built. It loads the data file into the
 * process-wide Database.Current and sets the single signed-in user on ApplicationContext. It wires
 * authentication to SignInStandInHandler and registers resources, views and view models.
 */
using AvalancheX;
using AvalancheX.Client;
using AvalancheX.Client.Components;
using AvalancheX.Client.Interfaces;
using BRATEREX.WebClient.Views.BELSADEX.Areas.Store.Pages;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Components.Authorization;
using VECTONX.ViewModels.GPD.Store;

namespace BRATEREX.WebClient;

public static class ServiceRegistration
{
	/// <summary>Registers what the views need: the server stand-in over its data file (setting Server:DataFile,
	/// relative to the program's folder), the signed-in user (setting User), the views the view service opens,
	/// and every view model.</summary>
	public static IServiceCollection AddTyreServiceClient(this IServiceCollection services, IConfiguration configuration)
	{
		// With no Server:DataFile setting, seed.json in the program's folder is read; an absolute
		// setting replaces the folder, as Path.Combine does.
		var dataFile = Path.Combine(AppContext.BaseDirectory, configuration["Server:DataFile"] ?? "seed.json");
		// The data is loaded once at startup into a static, so every session shares the same data.
		Server.Database.Current = Server.Database.Load(dataFile);

		var user = configuration.GetSection("User");
		// A missing Name falls back to "User", and a missing IDOwner or IDBranch falls back to 1.
		// The principal is static, so all sessions share it.
		ApplicationContext.User = new ApplicationPrincipal(new ApplicationIdentity(user["Name"] ?? "User", user.GetValue("IDOwner", 1), user.GetValue("IDBranch", 1)));
		services.AddAuthentication(SignInStandInHandler.SchemeName).AddScheme<AuthenticationSchemeOptions, SignInStandInHandler>(SignInStandInHandler.SchemeName, null);
		services.AddAuthorization();
		services.AddCascadingAuthenticationState();
		services.AddScoped<AuthenticationStateProvider, SignInStandInStateProvider>();

		services.AddSingleton(new ResourceManagerEnumerator(BRATEREX.Library.Properties.Resources.ResourceManager, BRATEREX.Library.BELSADEX.Properties.Resources.ResourceManager));
		services.AddScoped<AvalancheX.WasmClient.Services.DxDateEditLocalizer>();
		services.AddSingleton(new ViewRegistry().Register(typeof(VehicleWheelStoreBrowser).Assembly));
		services.AddScoped<ViewService>();
		// ViewService and IViewService resolve to one instance per scope.
		services.AddScoped<IViewService>(sp => sp.GetRequiredService<ViewService>());

		// Each non-abstract ViewModelBase type in that assembly is registered transient, so every
		// resolve creates a fresh view model.
		foreach (var type in typeof(VehicleWheelStoreBrowserViewModel).Assembly.GetTypes().Where(t => typeof(ViewModelBase).IsAssignableFrom(t) && !t.IsAbstract))
			services.AddTransient(type);
		return services;
	}
}
