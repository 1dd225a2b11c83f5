// Loopback replacements for this project's runs and tests: the FO data service
// (GARDATIADataManagerService, see DataService.cs) and a plain stand-in of Azure AD sign-in
// (SignIn.cs), as two HTTPS endpoints of one process on localhost.
// Start: dotnet FoService.dll --port 8443 --signin-port 443 --app-id A --secret S --cert stubs/certs/localhost.pfx [--parent-pid N]
using System.Security.Cryptography.X509Certificates;
using FoService;

var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
for (int i = 0; i + 1 < args.Length; i += 2)
{
    options[args[i].TrimStart('-')] = args[i + 1];
}

string Option(string name, string fallback)
{
    return options.TryGetValue(name, out var value) ? value : fallback ?? throw new ArgumentException($"--{name} is required");
}

int port = int.Parse(Option("port", "8443"));
int signInPort = int.Parse(Option("signin-port", "443"));
var certificate = X509CertificateLoader.LoadPkcs12FromFile(Option("cert", null), null);
var signIn = new SignIn(Option("app-id", null), Option("secret", null));
var dataService = new DataService(DataStore.Load(Path.Combine(AppContext.BaseDirectory, "data.json")), signIn);

var builder = WebApplication.CreateSlimBuilder();
builder.Logging.ClearProviders();
builder.WebHost.ConfigureKestrel(kestrel =>
{
    kestrel.ListenLocalhost(port, listen => listen.UseHttps(certificate));
    kestrel.ListenLocalhost(signInPort, listen => listen.UseHttps(certificate));
});
var app = builder.Build();

// With --parent-pid (the test process), the server stops when that process is gone.
if (options.TryGetValue("parent-pid", out var parentPid))
{
    _ = Task.Run(async () =>
    {
        while (IsRunning(int.Parse(parentPid)))
        {
            await Task.Delay(1000);
        }
        app.Lifetime.StopApplication();
    });
}

app.Use(async (context, next) =>
{
    await next();
    Console.WriteLine($"{context.Connection.LocalPort} {context.Request.Method} {context.Request.Path} -> {context.Response.StatusCode}");
});
app.MapPost("/{tenant}/oauth2/token", signIn.Token).RequireHost($"*:{signInPort}");
app.MapPost("/soap/services/GARDATIADataManagerService", dataService.Handle).RequireHost($"*:{port}");

Console.WriteLine($"FoService: data service https://localhost:{port}/soap/services/GARDATIADataManagerService, sign-in https://localhost:{signInPort}/");
app.Run();

static bool IsRunning(int pid)
{
    try
    {
        using var process = System.Diagnostics.Process.GetProcessById(pid);
        return !process.HasExited;
    }
    catch (ArgumentException)
    {
        return false;
    }
}
