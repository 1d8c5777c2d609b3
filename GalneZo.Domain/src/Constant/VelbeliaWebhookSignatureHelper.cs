/*
 * Signs outgoing webhook bodies and verifies incoming ones against one shared secret. Sign stamps
 * the current Unix time. VerifySignature rejects empty input and stale stamps, then recomputes the
 * digest the same way and compares in fixed time.
 */
using System.Security.Cryptography;
using System.Text;

namespace GalneZo.Domain.Constant;

/// <summary>
/// HMAC-SHA256 webhook signing and verification with a shared secret.
/// Signed string is "{timestamp}.{rawBody}" (no trailing newline); the hex
/// output is lowercase.
/// </summary>
public static class VelbeliaWebhookSignatureHelper
{
    /// <summary>
    /// This is the allowed drift in either direction: a stamp 300 seconds old or 300 seconds ahead
    /// passes, and 301 fails.
    /// </summary>
    private const int MaxClockSkewSeconds = 300;

    public static bool IsTimestampFresh(string timestamp)
    {
        if (!long.TryParse(timestamp, out var sentAt)) return false;
        return Math.Abs(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - sentAt) <= MaxClockSkewSeconds;
    }

    /// <summary>Returns "{unixSeconds}" and 64 lowercase hex SHA-256 chars of "{timestamp}.{rawBody}".</summary>
    public static (string Timestamp, string Signature) Sign(string rawBody, string sharedSecret)
    {
        var timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
        using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(sharedSecret));
        var digest = hmac.ComputeHash(Encoding.UTF8.GetBytes($"{timestamp}.{rawBody}"));
        return (timestamp, Convert.ToHexString(digest).ToLowerInvariant());
    }

    public static bool VerifySignature(string rawBody, string timestamp, string signature, string sharedSecret)
    {
        if (string.IsNullOrEmpty(rawBody) || string.IsNullOrEmpty(timestamp)
            || string.IsNullOrEmpty(signature) || string.IsNullOrEmpty(sharedSecret)) return false;
        // Freshness is checked before hashing, so a replayed request outside the window fails even
        // when its signature is valid.
        if (!IsTimestampFresh(timestamp)) return false;

        try
        {
            using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(sharedSecret));
            var expected = hmac.ComputeHash(Encoding.UTF8.GetBytes($"{timestamp}.{rawBody}"));
            // Hex input that is not valid or has an odd length throws FormatException, which
            // yields false. A decoded length other than 32 bytes makes FixedTimeEquals return
            // false.
            var received = Convert.FromHexString(signature);
            return CryptographicOperations.FixedTimeEquals(expected, received);
        }
        catch (FormatException) { return false; }
    }
}
