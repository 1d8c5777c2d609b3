/*
 * Declares asynchronous text read, save and remove by file name, each for file storage and for a
 * cache. Saves and removals yield Task<bool>.
 */
namespace GalneZo.Client.Services.Interface.WinUIServices
{
    public interface IWinUIFileStorageService
    {
        Task<string> ReadTextFromFile(string fileName);
        Task<string> ReadTextToCache(string fileName);
        Task<bool> RemoveFileFromCacheStorage(string fileName);
        Task<bool> RemoveFileFromFileStorage(string fileName);
        Task<bool> SaveTextToCache(string fileName, string text);
        Task<bool> SaveTextToFile(string fileName, string text);
    }
}
