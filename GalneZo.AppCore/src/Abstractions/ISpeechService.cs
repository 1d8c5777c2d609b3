namespace GalneZo.AppCore.Abstractions;

using System.Threading;

/// <summary>
/// CanListen and the live-results ListenAsync have default bodies, so an implementation only has to
/// supply SpeakAsync and the plain ListenAsync.
/// </summary>
public interface ISpeechService
{
    Task SpeakAsync(string text, CancellationToken cancellationToken);
    Task<string> ListenAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Whether this install can listen at all. Unless an implementation says otherwise, it can.
    /// </summary>
    bool CanListen => true;

    /// <summary>
    /// Listens with live results. <paramref name="partial"/> receives each new hypothesis, and
    /// <paramref name="language"/> picks the language to decode in.
    ///
    /// <para>
    /// By default neither is used and this falls back to the plain listen.
    /// </para>
    /// </summary>
    Task<string> ListenAsync(CancellationToken cancellationToken, Action<string>? partial, string? language)
        => ListenAsync(cancellationToken);
}
