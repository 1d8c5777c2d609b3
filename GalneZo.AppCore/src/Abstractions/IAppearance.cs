namespace GalneZo.AppCore.Abstractions;

/// <summary>How the user wants the app to look.</summary>
public enum ThemeChoice
{
    /// <summary>
    /// As the first member, System is also default(ThemeChoice), so an unset choice follows the
    /// device.
    /// </summary>
    System,
    Light,
    Dark,
}

/// <summary>Remembers and applies that choice.</summary>
public interface IAppearance
{
    /// <summary>The current choice.</summary>
    ThemeChoice Current { get; }

    /// <summary>Applies the choice immediately and remembers it.</summary>
    void Set(ThemeChoice choice);
}
