/*
 * Stores a theme choice under one settings key and applies it to the running Avalonia application.
 * System is kept as the key's absence, so a missing or unrecognized stored value reads back as
 * System.
 */
using Avalonia;
using Avalonia.Styling;
using GalneZo.AppCore.Abstractions;

namespace GalneZo.Desktop.Services;

public sealed class Appearance : IAppearance
{
    public const string Key = "app.theme";

    private readonly SettingsStore _settings;

    public Appearance(SettingsStore settings) => _settings = settings;

    public ThemeChoice Current => _settings.GetString(Key) switch
    {
        "Light" => ThemeChoice.Light,
        "Dark" => ThemeChoice.Dark,
        _ => ThemeChoice.System,
    };

    public void Set(ThemeChoice choice)
    {
        if (choice == ThemeChoice.System)
            _settings.Delete(Key);
        else
            _settings.Save(Key, choice.ToString());
        Apply(choice);
    }

    public static void Apply(ThemeChoice choice)
    {
        // When Application.Current is null this does nothing, and Set still saves the choice.
        if (Application.Current is { } app)
            app.RequestedThemeVariant = choice switch
            {
                ThemeChoice.Light => ThemeVariant.Light,
                ThemeChoice.Dark => ThemeVariant.Dark,
                _ => ThemeVariant.Default,
            };
    }
}
