namespace GalneZo.Client.Helper;

/// <summary>
/// Static client identity used as the default fixed value for the client and Origin headers when calling the external API.
/// </summary>
public static class ApiClientIdentity
{
    public const string HeaderName = "X-Exampro-Client";

    /// <summary>
    /// Starts as null; null! only silences the nullable warning, so nothing guarantees a value
    /// here.
    /// </summary>
    public static string Value { get; set; } = null!;
}
