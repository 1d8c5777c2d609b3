/*
 * Declares string encryption and decryption. Both take a ClientAppsAppsetting, so the settings
 * travel with each call.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Client.Services.Interface.ProcessService
{
    public interface IClientCryptoGraphy
    {
        string EncryptString(string plainText, ClientAppsAppsetting appSettings);
        string DecryptString(string cipherText, ClientAppsAppsetting appSettings);
    }
}
