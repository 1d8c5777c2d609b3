/*
 * Keeps exam papers on the device in encrypted form and tracks them in a plain JSON index.
 * DownloadAsync asks the offline API for permission and fetches the questions from the exam
 * engine. It then overwrites each answer, seals the serialized paper through ProtectAsync and
 * writes it to its own file before updating the index. LoadAsync reverses this with
 * UnprotectAsync, and ListAsync prunes expired entries from both the files and the index on every
 * call. All sealing shares one 32-byte key that KeyAsync loads or creates and caches in _key.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using GalneZo.AppCore.Localization;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.MauiServices;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationQuestionServiceModels;

namespace GalneZo.AppCore.Exam;

/// <summary>
/// The encrypted offline paper vault. Every paper the candidate downloads is fetched through the
/// offline endpoint, then sealed with a key held in secure storage. Where AES-GCM is not
/// supported, papers are sealed with AES-CBC and an HMAC.
/// </summary>
public sealed class OfflineVault(IOfflineCoreApiService api, IExaminationEngineCoreAPIService engine,
    ISecureStorageService secure, IMauiFileStorageService files, TimeProvider clock)
{
    private const string KeyName = "offline.key";
    private const string IndexFile = "offline-index.json";
    private const string Prefix = "enc1:";
    /// <summary>
    /// Cached key, so secure storage is read at most once per instance; it stays null until
    /// KeyAsync first runs.
    /// </summary>
    private byte[]? _key;

    private static string PaperFile(long id) => $"offline-paper-{id}.dat";

    private DateTime Now => clock.GetUtcNow().UtcDateTime;

    /// <summary>
    /// Returns the cached key, else the stored Base64 key, else 32 fresh random bytes (an AES-256
    /// key) that are saved before being cached. A stored value that is not valid Base64 throws
    /// here.
    /// </summary>
    private async Task<byte[]> KeyAsync()
    {
        if (_key is { } key) return key;
        var stored = await secure.Get(KeyName);
        if (!string.IsNullOrEmpty(stored)) return _key = Convert.FromBase64String(stored);
        key = RandomNumberGenerator.GetBytes(32);
        await secure.Save(KeyName, Convert.ToBase64String(key));
        return _key = key;
    }

    public async Task<string> ProtectAsync(string plain)
    {
        var key = await KeyAsync();
        var bytes = Encoding.UTF8.GetBytes(plain);
        if (AesGcm.IsSupported)
        {
            var nonce = RandomNumberGenerator.GetBytes(12);
            var cipher = new byte[bytes.Length];
            var tag = new byte[16];
            using var gcm = new AesGcm(key, 16);
            gcm.Encrypt(nonce, bytes, cipher, tag);
            // The GCM layout after the prefix is a 12-byte nonce, a 16-byte tag, then ciphertext
            // as long as the UTF-8 input, so 100 bytes of JSON become 128 bytes before Base64.
            return "enc1:g:" + Convert.ToBase64String(nonce.Concat(tag).Concat(cipher).ToArray());
        }
        using var aes = Aes.Create();
        aes.Key = key;
        aes.GenerateIV();
        var enc = aes.EncryptCbc(bytes, aes.IV, PaddingMode.PKCS7);
        var blob = aes.IV.Concat(enc).ToArray();
        // The MAC covers the IV as well as the ciphertext, so UnprotectAsync rejects a changed IV
        // too, before any decryption.
        var mac = HMACSHA256.HashData(key, blob);
        // The CBC layout is a 32-byte MAC, a 16-byte IV, then the PKCS7-padded ciphertext.
        return "enc1:c:" + Convert.ToBase64String(mac.Concat(blob).ToArray());
    }

    /// <summary>
    /// Returns null instead of throwing when the input is empty, lacks the prefix or is not valid
    /// Base64, or when it fails the GCM tag check, the HMAC check or decryption.
    /// </summary>
    public async Task<string?> UnprotectAsync(string text)
    {
        try
        {
            if (string.IsNullOrEmpty(text) || !text.StartsWith(Prefix, StringComparison.Ordinal)) return null;
            var key = await KeyAsync();
            // The character after "enc1:" picks the mode and the next character is a colon, so the
            // Base64 starts two characters later. Any mode other than 'g' is read as CBC.
            var mode = text[Prefix.Length];
            var raw = Convert.FromBase64String(text[(Prefix.Length + 2)..]);
            if (mode == 'g')
            {
                var nonce = raw[..12]; var tag = raw[12..28]; var cipher = raw[28..];
                var plain = new byte[cipher.Length];
                using var gcm = new AesGcm(key, 16);
                gcm.Decrypt(nonce, cipher, tag, plain);
                return Encoding.UTF8.GetString(plain);
            }
            var mac = raw[..32]; var blob = raw[32..];
            if (!CryptographicOperations.FixedTimeEquals(mac, HMACSHA256.HashData(key, blob))) return null; // tampered
            using var aes = Aes.Create();
            aes.Key = key;
            var decrypted = aes.DecryptCbc(blob[16..], blob[..16], PaddingMode.PKCS7);
            return Encoding.UTF8.GetString(decrypted);
        }
        catch (Exception) { return null; }
    }

    public async Task<IReadOnlyList<OfflineEntry>> ListAsync()
    {
        var entries = ReadIndex();
        var now = Now;
        // An entry that expires exactly now counts as expired, which matches the strict
        // greater-than check in LoadAsync.
        var expired = entries.Where(e => e.ExpiresUtc <= now).ToList();
        foreach (var e in expired) await RemoveAsync(e.ExaminationId);
        // The index is read again because RemoveAsync rewrote it once for each expired entry.
        return ReadIndex().OrderByDescending(e => e.ExpiresUtc).ToList();
    }

    public async Task<OfflineEntry?> EntryAsync(long examinationId) =>
        (await ListAsync()).FirstOrDefault(e => e.ExaminationId == examinationId);

    public async Task<(OfflineEntry? Entry, string? Error)> DownloadAsync(long examinationId, string paperName, string examName, TimeSpan duration)
    {
        var allowed = await api.Download(examinationId);
        // The server's message is shown when it has text, except the generic "Process failed",
        // which is swapped for a localized hint.
        if (allowed?.ResponseCode != "00" || allowed.Response is null)
            return (null, allowed?.ResponseMessage is { Length: > 0 } m and not "Process failed"
                        ? m : Loc.T("We couldn't download this paper just now. Check your connection and try again."));

        var questions = await engine.GetMulipleQuestion(new IDPayload { Id = examinationId });
        if (questions?.ResponseCode != "00" || questions.Response is not { Count: > 0 })
            return (null, questions?.ResponseMessage is { Length: > 0 } m && m != "Process failed"
                        ? m : Loc.T("We couldn't download this paper just now. Please try again."));

        // The cast truncates, so a 90.5-minute duration is stored as 90.
        var paper = new OfflinePaper
        {
            ExaminationId = examinationId,
            PaperName = paperName,
            ExamName = examName,
            Minutes = (int)duration.TotalMinutes,
            ExpiresUtc = allowed.Response.ExpiresOn,
            Watermark = allowed.Response.Watermark,
            Questions = questions.Response
                .Select(q => { q.Answer = "nill"; return q; })
                .ToList()
        };
        // The paper file is written before the index entry that points to it.
        files.SaveTextToFile(PaperFile(examinationId), await ProtectAsync(JsonSerializer.Serialize(paper)));
        var entry = new OfflineEntry(examinationId, paperName, examName, paper.Minutes, paper.ExpiresUtc);
        // Any earlier entry for the same exam is dropped first, so a second download replaces the
        // entry instead of duplicating it.
        var index = ReadIndex().Where(e => e.ExaminationId != examinationId).Append(entry).ToList();
        WriteIndex(index);
        return (entry, null);
    }

    public async Task<OfflinePaper?> LoadAsync(long examinationId)
    {
        // Text that fails to decrypt gives null. An expired paper also gives null, but its file
        // stays until ListAsync removes it.
        var text = await UnprotectAsync(files.ReadTextFromFile(PaperFile(examinationId)));
        var paper = text is null ? null : JsonSerializer.Deserialize<OfflinePaper>(text);
        return paper is not null && paper.ExpiresUtc > Now ? paper : null;
    }

    public Task RemoveAsync(long examinationId)
    {
        files.RemoveFileFromFileStorage(PaperFile(examinationId));
        WriteIndex(ReadIndex().Where(e => e.ExaminationId != examinationId).ToList());
        return Task.CompletedTask;
    }

    public async Task RemoveAllAsync()
    {
        // ReadIndex returns a new list, so RemoveAsync rewriting the index during this loop does
        // not disturb the enumeration.
        foreach (var e in ReadIndex()) await RemoveAsync(e.ExaminationId);
    }

    private List<OfflineEntry> ReadIndex()
    {
        try
        {
            var text = files.ReadTextFromFile(IndexFile);
            // Empty or unparsable index text yields an empty list, so a damaged index reads as no
            // downloads.
            return string.IsNullOrWhiteSpace(text) ? [] : JsonSerializer.Deserialize<List<OfflineEntry>>(text) ?? [];
        }
        catch (Exception) { return []; }
    }

    private void WriteIndex(List<OfflineEntry> index)
        => files.SaveTextToFile(IndexFile, JsonSerializer.Serialize(index));
}
