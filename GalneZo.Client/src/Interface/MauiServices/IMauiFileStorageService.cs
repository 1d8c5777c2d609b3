/*
 * Declares synchronous save, read and remove of text by file name, for both file storage and
 * Chache storage. Saves and removals return bool.
 */
namespace GalneZo.Client.Services.Interface.MauiServices
{
    public interface IMauiFileStorageService
    {
        bool SaveTextToFile(string fileName, string text);

        bool SaveTextToChache(string fileName, string text);

        bool RemoveFileFromFileStorage(string fileName);

        bool RemoveFileFromChacheStorage(string fileName);

        string ReadTextFromFile(string fileName);

        string ReadTextToChache(string fileName);


    }
}
