// Stand-in for Azure AD B2C's access tokens, which can't be had here: a token naming a stand-in
// account's e-mail, signed with HMAC over a constant stand-in key. Shared by the stand-ins.
using System.Buffers.Text;
using System.Security.Cryptography;
using System.Text;

namespace GalneZo.Stubs;

public static class B2CStandInTokens
{
    /// <summary>The seeded account a stand-in B2C sign-in lands on.</summary>
    public const string DefaultEmail = "b2c@example.com";

    private static readonly byte[] Key = Encoding.UTF8.GetBytes("talvetra-b2c-stand-in-key");

    /// <summary>A token for the account with this e-mail: "base64url(email).base64url(hmac)".</summary>
    public static string Make(string email = DefaultEmail)
    {
        var payload = Base64Url.EncodeToString(Encoding.UTF8.GetBytes(email));
        return payload + "." + Base64Url.EncodeToString(HMACSHA256.HashData(Key, Encoding.UTF8.GetBytes(payload)));
    }

    /// <summary>The e-mail a token names, or null when it is malformed or its signature is wrong.</summary>
    public static string? EmailFrom(string? token)
    {
        var parts = (token ?? string.Empty).Split('.');
        if (parts.Length != 2) return null;
        var expected = Base64Url.EncodeToString(HMACSHA256.HashData(Key, Encoding.UTF8.GetBytes(parts[0])));
        if (!CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(expected), Encoding.ASCII.GetBytes(parts[1])))
            return null;
        try { return Encoding.UTF8.GetString(Base64Url.DecodeFromChars(parts[0])); }
        catch (FormatException) { return null; }
    }
}
