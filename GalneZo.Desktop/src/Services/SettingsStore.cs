/*
 * Keeps settings as JSON elements in one dictionary, read from a single file on first use and then
 * held in memory. Every public call takes the same lock. Save and Delete rewrite the whole file
 * through a temporary file that is then moved over the real one. Reads convert the stored element
 * to the requested type and return the caller's default when the key is missing or the value
 * cannot be converted.
 */
using System.Text.Json;
using GalneZo.Client.Services.Interface.MauiServices;

namespace GalneZo.Desktop.Services;

/// <summary>
/// Non-secret settings in one JSON file, written through a temp file so a crash never
/// leaves a half-written settings document behind.
/// </summary>
public sealed class SettingsStore : IMauiSettingsService
{
    private static readonly string FilePath = Path.Combine(AppPaths.Root, "settings.json");

    private readonly object _gate = new();
    /// <summary>
    /// Null until the first Load, then the only copy consulted; later edits to the file by anything
    /// else are not seen.
    /// </summary>
    private Dictionary<string, JsonElement>? _values;

    public Task<T?> Get<T>(string key, T value)
    {
        lock (_gate)
        {
            if (Load().TryGetValue(key, out var element))
            {
                try
                {
                    // A stored JSON null that deserializes to null also yields the caller's
                    // default.
                    return Task.FromResult(element.Deserialize<T>() ?? value);
                }
                catch (JsonException)
                {
                    // Corrupt or type-mismatched value: fall back to the default.
                }
            }

            return Task.FromResult(value);
        }
    }

    public Task Save<T>(string key, T value)
    {
        lock (_gate)
        {
            Load()[key] = JsonSerializer.SerializeToElement(value);
            Write();
        }

        return Task.CompletedTask;
    }

    public void Delete(string key)
    {
        lock (_gate)
        {
            // The file is rewritten only when the key was actually present.
            if (Load().Remove(key))
            {
                Write();
            }
        }
    }

    /// <summary>
    /// Blocking on Result does not wait here, because Get always returns an already completed task;
    /// a missing key gives an empty string.
    /// </summary>
    public string GetString(string key) => Get<string>(key, string.Empty).Result;

    private Dictionary<string, JsonElement> Load()
    {
        if (_values is not null)
        {
            return _values;
        }

        try
        {
            // A file holding just JSON null deserializes to null, and the ?? turns that into an
            // empty dictionary.
            _values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) ?? new()
                : new Dictionary<string, JsonElement>();
        }
        catch (Exception ex) when (ex is IOException or JsonException)
        {
            // An unreadable file is treated as empty, and the next Write replaces it.
            _values = new Dictionary<string, JsonElement>();
        }

        return _values;
    }

    private void Write()
    {
        var temporary = FilePath + ".tmp";
        File.WriteAllText(temporary, JsonSerializer.Serialize(_values));
        // Overwrite is true so the move replaces an existing settings file.
        File.Move(temporary, FilePath, true);
    }
}
