using GalneZo.AppCore.Abstractions;

namespace GalneZo.Desktop.Services;

/// <summary>
/// Speech is unavailable here: nothing is spoken and listening yields no text.
/// </summary>
public sealed class NoSpeech : ISpeechService
{
    /// <summary>
    /// False tells callers not to offer listening; ListenAsync then always yields null, never text.
    /// </summary>
    public bool CanListen => false;

    public Task SpeakAsync(string text, CancellationToken cancellationToken) => Task.CompletedTask;

    public Task<string?> ListenAsync(CancellationToken cancellationToken) => Task.FromResult<string?>(null);
}
