using System.Text;
using GalneZo.Client.Services.Interface.MauiServices;

namespace GalneZo.Desktop.Services;

/// <summary>
/// File-backed text storage that gives an empty/false result on I/O trouble rather
/// than a throw. One directory holds the app's documents and a second is the cache
/// area safe to clear.
/// </summary>
public sealed class FileStore : IMauiFileStorageService
{
    public string ReadTextFromFile(string fileName) => Read(Path.Combine(AppPaths.Data, fileName));

    public bool SaveTextToFile(string fileName, string text) => Write(Path.Combine(AppPaths.Data, fileName), text);

    public bool RemoveFileFromFileStorage(string fileName) => Delete(Path.Combine(AppPaths.Data, fileName));

    public string ReadTextToChache(string fileName) => Read(Path.Combine(AppPaths.Cache, fileName));

    public bool SaveTextToChache(string fileName, string text) => Write(Path.Combine(AppPaths.Cache, fileName), text);

    public bool RemoveFileFromChacheStorage(string fileName) => Delete(Path.Combine(AppPaths.Cache, fileName));

    /// <summary>
    /// Only IOException becomes an empty result; other exceptions, such as denied access, still
    /// propagate.
    /// </summary>
    private static string Read(string path)
    {
        try
        {
            // A missing file reads as empty, the same as an I/O failure.
            return File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8) : string.Empty;
        }
        catch (IOException)
        {
            return string.Empty;
        }
    }

    private static bool Write(string path, string text)
    {
        try
        {
            File.WriteAllText(path, text, Encoding.UTF8);
            // Every saved file, document or cache, is narrowed to its owner on Unix.
            AppPaths.OwnerOnly(path);
            return true;
        }
        catch (IOException)
        {
            return false;
        }
    }

    private static bool Delete(string path)
    {
        try
        {
            // File.Delete does not throw for a missing file, so deleting an absent name returns
            // true.
            File.Delete(path);
            return true;
        }
        catch (IOException)
        {
            return false;
        }
    }
}
