namespace GalneZo.Domain.Helper
{
    /// <summary>One store per platform, not a choice — native installers on Windows and Android,
    /// the portal on the web, and on Linux a direct download.</summary>
    public static class AppStoreLink
    {
        public const string PlayStore = "https://play.google.com/store/apps/details?id=com.companyname.ae";
        public const string MicrosoftStore = "https://apps.microsoft.com/detail/YOUR_STORE_PRODUCT_ID?mode=direct";
        public const string Linux = "https://www.examhub.example/Home/Download#linux";
        public const string Portal = "https://portal.examhub.example/";

        /// <summary>
        /// Android and Chrome OS agents also contain "Linux" or "X11", so they must be tested
        /// before the Linux check. A null agent ends as Other.
        /// </summary>
        public static Device Detect(string userAgent)
        {
            string ua = userAgent ?? string.Empty;
            bool Has(string s) => ua.Contains(s, StringComparison.OrdinalIgnoreCase);

            if (Has("iPhone") || Has("iPad") || Has("iPod")) return Device.Other;   // no app yet
            if (Has("Android") || Has("CrOS")) return Device.Android;               // Chrome OS takes the Android app
            if (Has("Windows Phone")) return Device.Other;
            if (Has("Windows NT")) return Device.Windows;
            if (Has("Linux") || Has("X11")) return Device.Linux;
            return Device.Other;    // macOS and anything unrecognised
        }

        /// <summary>
        /// The store link, taggable: the Microsoft Store takes a campaign id, Google Play a referrer,
        /// and the portal <c>utm_source</c>/<c>utm_campaign</c>; the Linux download is never tagged.
        /// A campaign is only ever a short ASCII tag; anything else tags nothing.
        /// </summary>
        public static string For(string userAgent, string campaign = null)
        {
            // Cleaned once. An empty, over-40-character or non-ASCII tag becomes null and gives an
            // untagged link.
            string c = Clean(campaign);
            // Only the Play referrer is escaped, since it nests a query string inside one
            // parameter. The other tags go in raw, which works because Clean passes only letters,
            // digits, '-' and '_'.
            return Detect(userAgent) switch
            {
                Device.Android => c == null ? PlayStore
                    : PlayStore + "&referrer=" + System.Uri.EscapeDataString("utm_source=talvetra&utm_campaign=" + c),
                Device.Windows => c == null ? MicrosoftStore : MicrosoftStore + "&cid=" + c,
                Device.Linux => Linux,
                _ => c == null ? Portal : Portal + "?utm_source=get&utm_campaign=" + c
            };
        }

        private static string Clean(string campaign)
        {
            // A 41-character tag is refused outright, not truncated.
            if (string.IsNullOrWhiteSpace(campaign) || campaign.Length > 40) return null;
            // IsAsciiLetterOrDigit rejects accented and other non-ASCII letters.
            return campaign.All(ch => char.IsAsciiLetterOrDigit(ch) || ch is '-' or '_') ? campaign : null;
        }

        public enum Device { Android, Windows, Linux, Other }
    }
}
