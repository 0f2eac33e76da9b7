/*
 * Configures and runs the web host: Razor components with interactive server rendering, the
 * services of AddTyreServiceClient, then the request pipeline from static files through
 * authentication to the component endpoints.
 */
using BRATEREX.WebClient;
using BRATEREX.WebClient.Components;
using Microsoft.Extensions.FileProviders;

var builder = WebApplication.CreateBuilder(args);
// Serves the framework's and the libraries' static files from the build output in every environment.
builder.WebHost.UseStaticWebAssets();
builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddTyreServiceClient(builder.Configuration);

var app = builder.Build();
// Files under the content root's node_modules folder are served at /lib.
app.UseStaticFiles(new StaticFileOptions
{
	FileProvider = new PhysicalFileProvider(Path.Combine(app.Environment.ContentRootPath, "node_modules")),
	RequestPath = "/lib",
});
app.UseAuthentication();
app.UseAuthorization();
app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode()
	.AddAdditionalAssemblies(typeof(BRATEREX.WebClient.Views.BELSADEX.Areas.Store.Pages.VehicleWheelStoreBrowser).Assembly);
app.Run();
