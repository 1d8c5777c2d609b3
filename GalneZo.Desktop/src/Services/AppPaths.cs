namespace GalneZo.Desktop.Services;

/// <summary>
/// Where the desktop client keeps its local state: one per-user directory, with a
/// cache area for state that is safe to clear.
/// </summary>
public static class AppPaths
{
    /// <summary>
    /// A non-empty MINOVO_DESKTOP_DATA replaces the per-user folder; an empty value is ignored.
    /// </summary>
    public static string Root { get; } = Create(Environment.GetEnvironmentVariable("MINOVO_DESKTOP_DATA")
        is { Length: > 0 } env
        ? env
        : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
            Environment.SpecialFolderOption.Create), "TalveTra"));

    /// <summary>
    /// Static initializers run in declaration order, so Root exists before Data and Cache are built
    /// from it.
    /// </summary>
    public static string Data { get; } = Create(Path.Combine(Root, "data"));

    public static string Cache { get; } = Create(Path.Combine(Root, "cache"));

    private static string Create(string path)
    {
        Directory.CreateDirectory(path);
        return path;
    }

    /// <summary>
    /// Restrict a file to its owner. On Unix the file mode is set explicitly; on
    /// Windows nothing is changed.
    /// </summary>
    public static void OwnerOnly(string path)
    {
        if (!OperatingSystem.IsWindows() && File.Exists(path))
        {
            File.SetUnixFileMode(path, UnixFileMode.UserRead | UnixFileMode.UserWrite);
        }
    }
}
