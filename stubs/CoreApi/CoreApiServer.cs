// Stand-in for the app's Core API server: builds and starts it on loopback, in this process.
using GalneZo.Stubs.CoreApi.Endpoints;
using Microsoft.Extensions.FileProviders;

namespace GalneZo.Stubs.CoreApi;

/// <summary>
/// The running server. Tests start it with the default port 0 and read the bound address from
/// <see cref="BaseUrl"/>. A new endpoint group is a MapXxx extension in Endpoints/, added to
/// the list in <see cref="StartAsync"/>.
/// </summary>
public sealed class CoreApiServer : IAsyncDisposable
{
    private readonly WebApplication _app;

    private CoreApiServer(WebApplication app, Store store)
    {
        _app = app;
        Store = store;
        store.BaseUrl = app.Urls.First();
    }

    public string BaseUrl => Store.BaseUrl;
    public Store Store { get; }

    public static string DefaultSeedPath => Path.Combine(AppContext.BaseDirectory, "seed.json");

    /// <param name="mailFolder">Where the mail stand-in writes the mails it would send; <see cref="Mail.DefaultFolder"/> by default.</param>
    public static async Task<CoreApiServer> StartAsync(string url = "http://127.0.0.1:0", string? seedPath = null, string? mailFolder = null)
    {
        var store = Store.Load(seedPath ?? DefaultSeedPath);
        store.MailFolder = mailFolder ?? Mail.DefaultFolder;
        var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions
        {
            ApplicationName = typeof(CoreApiServer).Assembly.GetName().Name,
            ContentRootPath = AppContext.BaseDirectory
        });
        builder.WebHost.UseUrls(url);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.Services.AddSingleton(store);
        // Property names as the Domain declares them; reading stays case-insensitive.
        builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);

        var app = builder.Build();
        // One request at a time, so the store's plain collections need no other locking.
        app.Use(async (http, next) =>
        {
            await store.Gate.WaitAsync();
            try { await next(http); }
            finally { store.Gate.Release(); }
        });
        // The questions' recordings, from media/ beside seed.json.
        app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(Path.Combine(AppContext.BaseDirectory, "media")), RequestPath = "/media" });
        app.MapAccounts();
        app.MapCatalog();
        app.MapExamEngine();
        app.MapResults();
        app.MapLeaderboard();
        app.MapReferral();
        app.MapCommunity();
        app.MapDeleteAccount();
        app.MapBilling();
        app.MapOffline();
        app.MapDrill();
        app.MapProgress();
        app.MapReadiness();
        app.MapMessages();

        await app.StartAsync();
        return new CoreApiServer(app, store);
    }

    public Task WaitForShutdownAsync() => _app.WaitForShutdownAsync();

    public Task StopAsync() => _app.StopAsync();

    public ValueTask DisposeAsync() => _app.DisposeAsync();
}
