/*
 * Encrypts and decrypts strings with AES using a key and IV derived from the app settings and the
 * current UTC day. Both methods build the same material: a settings value plus a day tag plus
 * "ss", cut to 32 characters for the key and 16 for the IV, then converted to bytes. Ciphertext is
 * carried as a hex string. Text encrypted on one UTC day yields different key material on another,
 * so both sides must run on the same UTC day.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.IO;
using GalneZo.Domain.Constant;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Client.Services.Interface.ProcessService;

namespace GalneZo.Client.Services.Implementation.ProcessService
{
    public class ClientCryptoGraphy : IClientCryptoGraphy
    {
        public string DecryptString(string cipherText, ClientAppsAppsetting  appSettings)
        {
            try
            {
                // The tag is the two-digit day, the four-digit year and the full English month
                // name, taken from the invariant culture so the result does not vary with the
                // device locale.
                string dateTag = DateTime.UtcNow.ToString("ddyyyyMMMM", System.Globalization.CultureInfo.InvariantCulture);
                string symetricKey = appSettings.SymetricEncryptKey + dateTag + "ss";
                string symetricIv = appSettings.SymetricEncryptIV + dateTag + "ss";
                
                
                // The settings value plus tag plus "ss" must reach 16 characters here and 32
                // below, or Substring throws. For example, a 24-character key setting yields those
                // 24 characters plus the tag's first 8.
                string aesIV = symetricIv.Substring(0, 16);
                string aesKey = symetricKey.Substring(0, 32);
                int lenk = aesKey.Length;
                int leniv = aesIV.Length;

                byte[] Key = GeneralHelpers.stringToyByteArray(aesKey);
                byte[] IV = GeneralHelpers.stringToyByteArray(aesIV);
                
                
                // Hex input is expected; a non-hex string makes FromHexString throw
                // FormatException.
                byte[] cipherBytes = Convert.FromHexString(cipherText);
                using (Aes aes = Aes.Create())
                {
                    aes.Key = Key;
                    aes.IV = IV;
                    ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                    using (MemoryStream msDecrypt = new MemoryStream(cipherBytes))
                    {
                        using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                        {
                            using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                            {
                                // The reader decodes the decrypted bytes as text; a wrong day, key
                                // or padding makes the crypto stream throw during this read.
                                return srDecrypt.ReadToEnd();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are rethrown, so decryption failures reach the caller, unlike encryption,
                // which returns an empty string.
                throw;
            }
        }

        public string EncryptString(string plainText, ClientAppsAppsetting appSettings)
        {
            try
            {
                // The day tag must match the one used when decrypting, so both methods take it
                // from the same UTC clock and format.
                string dateTag = DateTime.UtcNow.ToString("ddyyyyMMMM", System.Globalization.CultureInfo.InvariantCulture);
                string symetricKey = appSettings.SymetricEncryptKey + dateTag + "ss";
                string symetricIv = appSettings.SymetricEncryptIV + dateTag + "ss";


                string aesIV = symetricIv.Substring(0, 16);
                string aesKey = symetricKey.Substring(0, 32);
                int lenk = aesKey.Length;
                int leniv = aesIV.Length;

                byte[] Key = GeneralHelpers.stringToyByteArray(aesKey);
                byte[] IV = GeneralHelpers.stringToyByteArray(aesIV);
                

                // Create an encryptor to perform the stream transform.
                using (Aes aes = Aes.Create())
                {
                    aes.Key = Key;
                    aes.IV = IV;
                    ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                    using (MemoryStream msEncrypt = new MemoryStream())
                    {
                        // Disposing the writer and then the crypto stream flushes the final padded
                        // block into the memory stream.
                        using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                        {
                            using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                            {
                                swEncrypt.Write(plainText);
                            }
                        }
                        // Reading the buffer only after the inner using blocks close ensures the
                        // last block is included; MemoryStream.ToArray still works after the
                        // stream is closed.
                        return Convert.ToHexString(msEncrypt.ToArray());
                    }
                }
            }
            catch (Exception ex)
            {
                // An empty string signals any encryption failure, including a key or IV too short
                // to cut.
                return "";
            }
        }

      
    }
}
