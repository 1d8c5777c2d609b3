/*
 * Declares string-keyed settings access: async generic Get and Save, and synchronous Delete.
 */
namespace GalneZo.Client.Services.Interface.WinUIServices
{
    public interface IWinUISettingsService
    {
        void Delete(string key);

        Task<T> Get<T>(string key, T value);

        Task Save<T>(string key, T value);
    }
}
