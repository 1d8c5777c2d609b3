/*
 * Declares string-keyed settings access: generic async Get and Save, and synchronous Delete.
 */
namespace GalneZo.Client.Services.Interface.MauiServices
{
    public interface IMauiSettingsService
    {
        Task<T> Get<T>(string key, T value);

        Task Save<T>(string key, T value);

        void Delete(string key);

    }
}
