// Stand-in for the app's Core API server: `dotnet run --project stubs/CoreApi -- --urls http://127.0.0.1:5080`
// (optionally `--seed path/to/seed.json`).
using GalneZo.Stubs.CoreApi;

var options = new ConfigurationBuilder().AddCommandLine(args).Build();
await using var server = await CoreApiServer.StartAsync(options["urls"] ?? "http://127.0.0.1:5080", options["seed"]);
Console.WriteLine($"Core API stand-in listening on {server.BaseUrl} (Ctrl+C to stop)");
await server.WaitForShutdownAsync();
