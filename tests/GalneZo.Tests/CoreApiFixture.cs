using GalneZo.Stubs.CoreApi;

namespace GalneZo.Tests;

/// <summary>
/// The Core API stand-in, started in this process on a free loopback port, with MINOVO_API_URL
/// pointing the app's settings at it. Tests share it through the "CoreApi" collection, which
/// also keeps them from running side by side with one another.
/// </summary>
public sealed class CoreApiFixture : IAsyncLifetime
{
    public CoreApiServer Server { get; private set; } = null!;

    public async ValueTask InitializeAsync()
    {
        Server = await CoreApiServer.StartAsync();
        Environment.SetEnvironmentVariable("MINOVO_API_URL", Server.BaseUrl);
    }

    public async ValueTask DisposeAsync()
    {
        Environment.SetEnvironmentVariable("MINOVO_API_URL", null);
        await Server.DisposeAsync();
    }
}

[CollectionDefinition("CoreApi")]
public sealed class CoreApiCollection : ICollectionFixture<CoreApiFixture>;
