using GalneZo.AppCore.Abstractions;

namespace GalneZo.Desktop.Services;

/// <summary>The desktop platform has no in-app store review surface.</summary>
public sealed class NoStoreReview : IStoreReview
{
    /// <summary>
    /// Completes at once, so awaiting callers carry on without any prompt.
    /// </summary>
    public Task RequestAsync() => Task.CompletedTask;
}
