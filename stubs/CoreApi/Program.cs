// Stand-in for the app's Core API server: `dotnet run --project stubs/CoreApi -- --urls http://127.0.0.1:5080`
// (optionally `--seed path/to/seed.json`, and `--mail <dir>` for the mails it would send).
using GalneZo.Stubs.CoreApi;

var options = new ConfigurationBuilder().AddCommandLine(args).Build();
await using var server = await CoreApiServer.StartAsync(options["urls"] ?? "http://127.0.0.1:5080", options["seed"], options["mail"]);
Console.WriteLine($"Core API stand-in listening on {server.BaseUrl}, mail to {server.Store.MailFolder} (Ctrl+C to stop)");
await server.WaitForShutdownAsync();
