/*
 * Holds the app's current language, its translation table and the process cultures. Until Use is
 * called, Current is English and the table is empty, so T returns its English key. T looks strings
 * up, F formats T's result, and T applies DeviceWords when OnDesktop is set. Tables come from
 * embedded JSON resources.
 */
using System.Reflection;
using System.Text.Json;

namespace GalneZo.AppCore.Localization;

public static class Loc
{
    /// <summary>
    /// Languages[0] is the fallback for For and the starting value of Current.
    /// </summary>
    public static readonly AppLanguage[] Languages =
    [
        new("en", "English"),
        new("ms", "Bahasa Melayu"),
        new("zh-Hans", "简体中文"),
        new("ta", "தமிழ்"),
        new("id", "Bahasa Indonesia"),
        new("fr", "Français"),
        new("ar", "العربية", true),
        new("es", "Español"),
        new("pt", "Português"),
        new("hi", "हिन्दी"),
        new("vi", "Tiếng Việt"),
    ];

    /// <summary>
    /// Use replaces this table whole. It stays empty for English, because the keys are themselves
    /// English.
    /// </summary>
    private static Dictionary<string, string> _strings = new();

    public static AppLanguage Current { get; private set; } = Languages[0];

    public static bool OnDesktop { get; set; }

    public static bool IsRtl => Current.IsRtl;

    public static AppLanguage For(string? cultureName)
    {
        if (string.IsNullOrWhiteSpace(cultureName))
            return Languages[0];

        // Matches case-insensitively, so "ZH-HANS" gives zh-Hans.
        var exact = Languages.FirstOrDefault(l => string.Equals(l.Code, cultureName, StringComparison.OrdinalIgnoreCase));
        if (exact is not null)
            return exact;

        // "zh-Hant" has no translation; simplified Chinese is the closest we have.
        var lower = cultureName.ToLowerInvariant();
        // Any other zh culture, such as "zh-TW", falls back to zh-Hans.
        if (lower.StartsWith("zh"))
            return Languages.First(l => l.Code == "zh-Hans");

        // Strips a region, so "fr-CA" gives fr and "pt_BR" gives pt. An unlisted language such as
        // "de-DE" gives English.
        var neutral = lower.Split('-', '_')[0];
        return Languages.FirstOrDefault(l => l.Code == neutral) ?? Languages[0];
    }

    public static void Use(AppLanguage language)
    {
        Current = language;
        _strings = language.Code == "en" ? new() : Load(language.Code);

        // If the culture name isn't known, the cultures stay as they were, but Current and the
        // table have already switched.
        try
        {
            var culture = new System.Globalization.CultureInfo(language.Code == "zh-Hans" ? "zh-Hans" : language.Code);
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = culture;
            System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = culture;
            System.Globalization.CultureInfo.CurrentCulture = culture;
            System.Globalization.CultureInfo.CurrentUICulture = culture;
        }
        catch (System.Globalization.CultureNotFoundException) { }
    }

    /// The translation of an English string, or the English itself when there is
    /// none or it is empty.
    public static string T(string english)
    {
        // A missing or empty translation gives back the English key. The desktop swaps then use
        // the English list rather than the current language's.
        var result = _strings.TryGetValue(english, out var translated) && translated.Length > 0 ? translated : english;

        // Desktop wording is applied to the value, and only where the English mentions a phone.
        return OnDesktop && english.Contains("phone", StringComparison.OrdinalIgnoreCase)
            ? DeviceWords.ForDesktop(result == english ? "en" : Current.Code, result)
            : result;
    }

    public static string F(string english, params object[] args)
    {
        // A translation with bad placeholders, such as "{1}" with one argument, throws
        // FormatException and falls back to the English with invariant formatting. That fallback
        // skips the desktop wording.
        try { return string.Format(System.Globalization.CultureInfo.CurrentCulture, T(english), args); }
        catch (FormatException)
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, english, args);
        }
    }

    internal static Dictionary<string, string> Load(string code)
    {
        var assembly = Assembly.GetExecutingAssembly();
        // Takes the first resource name ending in ".Languages.fr.json" (for fr). If none exists,
        // the table is empty and every T call returns English.
        var found = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith($".Languages.{code}.json", StringComparison.Ordinal));
        if (found is null)
            return new();

        using var json = assembly.GetManifestResourceStream(found)!;
        // A JSON null gives an empty table.
        return JsonSerializer.Deserialize<Dictionary<string, string>>(json) ?? [];
    }

    /// Every translated locale's dictionary, keyed by language code.
    internal static IReadOnlyDictionary<string, Dictionary<string, string>> All() =>
        Languages.Where(l => l.Code != "en").ToDictionary(l => l.Code, l => Load(l.Code));
}

public sealed record AppLanguage(string Code, string NativeName, bool IsRtl = false);
