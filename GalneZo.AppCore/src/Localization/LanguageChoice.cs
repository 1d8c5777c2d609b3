namespace GalneZo.AppCore.Localization;

/// <summary>
/// A whitespace-only pick counts as no pick, and Loc.For always maps the result onto a supported
/// language.
/// </summary>
public static class LanguageChoice
{
    /// The preferences key under which the picked language is stored.
    public const string Key = "app.language";

    /// Which language the app should open in: the picked one, or the device's own
    /// culture when nothing is picked.
    public static AppLanguage Resolve(string? picked, string phoneCulture) =>
        string.IsNullOrWhiteSpace(picked) ? Loc.For(phoneCulture) : Loc.For(picked!);
}
