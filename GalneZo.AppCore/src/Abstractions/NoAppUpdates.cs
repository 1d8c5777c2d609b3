namespace GalneZo.AppCore.Abstractions;

/// <summary>
/// An install with no update channel: checking does nothing.
/// </summary>
public sealed class NoAppUpdates : IAppUpdates
{
    /// <summary>
    /// Completes at once, so callers can await it unconditionally.
    /// </summary>
    public Task CheckAsync() => Task.CompletedTask;
}
