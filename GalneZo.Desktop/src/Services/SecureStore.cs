using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using GalneZo.Client.Services.Interface.ProcessService;

namespace GalneZo.Desktop.Services;

/// <summary>
/// Encrypted secret storage backing the shared <see cref="ISecureStorageService"/>: the
/// auth and device tokens keep the same save/get/delete contract.
///
/// The values live in one AES-GCM sealed file. Its key is stored beside it, protected by
/// the current user's Windows data-protection scope on Windows and by owner-only file
/// permissions on Unix.
/// </summary>
public sealed class SecureStore : ISecureStorageService
{
    private static readonly string KeyPath = Path.Combine(AppPaths.Root, "secure.key");
    private static readonly string StorePath = Path.Combine(AppPaths.Root, "secure.dat");
    private static readonly byte[] Entropy = Encoding.UTF8.GetBytes("talvetra.desktop.securekey");

    private readonly object _gate = new();

    public Task Save(string key, string value)
    {
        lock (_gate)
        {
            var values = Load();
            values[key] = value;
            Write(values);
        }

        return Task.CompletedTask;
    }

    public Task<string> Get(string key)
    {
        lock (_gate)
        {
            return Task.FromResult(Load().GetValueOrDefault(key) ?? string.Empty);
        }
    }

    public void Delete(string key)
    {
        lock (_gate)
        {
            var values = Load();
            if (values.Remove(key))
            {
                Write(values);
            }
        }
    }

    /// <summary>
    /// The per-user key protecting the secret file, created on first use. On Windows it
    /// is itself wrapped with the current user's data-protection scope, so the file beside
    /// it grants nothing on its own.
    /// </summary>
    private static byte[] Key()
    {
        if (File.Exists(KeyPath))
        {
            var stored = File.ReadAllBytes(KeyPath);
            // On Windows a 32-byte file is taken as a raw key; any other length is unwrapped
            // first.
            if (OperatingSystem.IsWindows() && stored.Length != 32)
            {
                // An undecryptable key (a copied profile, another user's file) simply
                // yields a new key instead of an error.
                try
                {
                    stored = ProtectedData.Unprotect(stored, Entropy, DataProtectionScope.CurrentUser);
                }
                catch (CryptographicException)
                {
                    stored = [];
                }
            }

            // Any other length, including a failed unwrap, falls through to a new key, so a store
            // sealed with the old key then loads as empty.
            if (stored.Length == 32)
            {
                return stored;
            }
        }

        var key = RandomNumberGenerator.GetBytes(32);
        // Only Windows wraps the key; on Unix the raw 32 bytes rely on OwnerOnly.
        File.WriteAllBytes(KeyPath, OperatingSystem.IsWindows()
            ? ProtectedData.Protect(key, Entropy, DataProtectionScope.CurrentUser)
            : key);
        AppPaths.OwnerOnly(KeyPath);
        return key;
    }

    private static Dictionary<string, string> Load()
    {
        try
        {
            if (!File.Exists(StorePath))
            {
                return new Dictionary<string, string>();
            }

            var blob = File.ReadAllBytes(StorePath);
            // Layout is a 12-byte nonce, a 16-byte tag, then ciphertext; a 40-byte file holds 12
            // bytes of JSON. A file under 28 bytes makes the slice throw an ArgumentException,
            // which is caught below as an empty store.
            var nonce = blob[..12];
            var tag = blob[12..28];
            var cipher = blob[28..];
            var plain = new byte[cipher.Length];
            // This tag size must match the 16-byte tag that Write stores.
            using var aes = new AesGcm(Key(), 16);
            aes.Decrypt(nonce, cipher, tag, plain);
            return JsonSerializer.Deserialize<Dictionary<string, string>>(plain) ?? new();
        }
        catch (Exception ex) when (ex is IOException or CryptographicException or JsonException or ArgumentException)
        {
            return new Dictionary<string, string>();
        }
    }

    private static void Write(Dictionary<string, string> values)
    {
        var plain = JsonSerializer.SerializeToUtf8Bytes(values);
        // A fresh nonce on every write, since each save re-encrypts the whole dictionary under the
        // same key.
        var nonce = RandomNumberGenerator.GetBytes(12);
        var tag = new byte[16];
        var cipher = new byte[plain.Length];
        using (var aes = new AesGcm(Key(), 16))
        {
            aes.Encrypt(nonce, plain, cipher, tag);
        }

        File.WriteAllBytes(StorePath, [.. nonce, .. tag, .. cipher]);
        AppPaths.OwnerOnly(StorePath);
    }
}
