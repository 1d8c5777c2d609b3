using System.ComponentModel.DataAnnotations;

namespace GalneZo.Domain.Models.DatabaseModels.MessageModels;

/// <summary>
/// A message shown to signed-in students: an update, a sale, news from us. Targeted
/// by body and/or plan. Starts on a date, ends on a date, and can be turned off at
/// any time.
/// </summary>
public class AppMessage : BaseDatabaseClass
{
    [MaxLength(80)]
    public string Title { get; set; } = string.Empty;
    [MaxLength(400)]
    public string Body { get; set; } = string.Empty;
    /// <summary>Null for every body.</summary>
    public long? ExaminationBodyId { get; set; }
    /// <summary>Null for every plan.</summary>
    [MaxLength(20)]
    public string? Plan { get; set; }
    public DateTime StartsOn { get; set; }
    public DateTime EndsOn { get; set; }
    public bool IsActive { get; set; } = true;
    /// <summary>What the button says, and where the app takes you when it is pressed - <c>welmeren://paywall</c> or a page on the site. Optional: a message can be text only.</summary>
    [MaxLength(30)]
    public string? ActionText { get; set; }
    [MaxLength(300)]
    public string? ActionLink { get; set; }
}

/// <summary>
/// A student saying they've seen a message so it stops coming back.
/// </summary>
public class AppMessageDismissal : BaseDatabaseClass
{
    public long UserId { get; set; }
    /// <summary>
    /// Update notice keys look like update-android-1.4.0; a key longer than 40 characters cannot be
    /// stored here.
    /// </summary>
    [MaxLength(40)]
    public string MessageKey { get; set; } = string.Empty;
}

/// <summary>
/// What gets shown, to whom, and what to say.
/// </summary>
public static class AppMessageRules
{
    public const string PlayLink = "https://play.google.com/store/apps/details?id=com.companyname.ae";
    public const string WindowsLink = "https://apps.microsoft.com/detail/YOUR_MICROSOFT_STORE_APP_ID";
    public const string DesktopDownloadLink = "https://downloads.example/Home/Download";
    public static readonly TimeSpan StartsSoon = TimeSpan.FromDays(3);
    public static readonly TimeSpan EndsSoon = TimeSpan.FromDays(1);

    /// <summary>The most messages a student is shown at once.</summary>
    public const int MaxShown = 3;
    /// <summary>
    /// Validate accepts only these exact, case-sensitive names for a message's plan.
    /// </summary>
    public static readonly string[] Plans = { "Free", "Starter", "Standard", "Pro" };

    /// <returns>The update notice, or null when none is due.</returns>
    public static AppMessageModel? UpdateNotice(
        bool isAppCaller, string? platform, string? version, IReadOnlyDictionary<string, string> latest)
    {
        // Only app callers get update notices.
        if (!isAppCaller)
        {
            return null;
        }
        // A null platform still gets a notice; a named platform missing from latest gets none.
        var newest = platform is null ? null : latest.GetValueOrDefault(platform);
        if (platform is not null && (newest is null || !IsOlder(version, newest)))
        {
            return null;
        }

        // A null or unrecognised platform gets the Play link, with wording that names both stores.
        var (link, store) = platform switch
        {
            "windows" => (WindowsLink, "the Microsoft Store"),
            "linux" => (DesktopDownloadLink, "our download page"),
            "android" => (PlayLink, "Google Play"),
            _ => (PlayLink, "Google Play (or the Microsoft Store on Windows)")
        };

        // The key includes the newest version, so each release gives a fresh key. With no platform
        // it uses the android version.
        return new AppMessageModel
        {
            Key = $"update-{platform ?? "old"}-{newest ?? latest.GetValueOrDefault("android") ?? "new"}",
            Kind = "Update",
            Title = "A newer version of the app is available",
            Body = $"Update from {store} to get the latest fixes. "
                 + "Your account, plan and results stay the same.",
            ActionText = "Update now",
            ActionLink = link
        };
    }

    /// <summary>
    /// Numeric per number, not per character: "1.4.0" is later than "1.3.9" and a string
    /// comparison says it isn't. A missing number counts as zero, so 1.4 == 1.4.0.
    /// </summary>
    public static bool IsOlder(string? version, string newest)
    {
        // Non-numeric or empty parts count as 0, and '-' and '+' also split, so 1.4.0-beta
        // compares equal to 1.4.0.
        int[] Parts(string v) => v.Split('.', '-', '+')
            .Select(s => int.TryParse(s, out var n) ? n : 0).ToArray();

        // A missing version counts as older, so the notice is shown.
        if (string.IsNullOrWhiteSpace(version))
        {
            return true;
        }
        var mine = Parts(version);
        var theirs = Parts(newest);
        for (var i = 0; i < Math.Max(mine.Length, theirs.Length); i++)
        {
            var a = i < mine.Length ? mine[i] : 0;
            var b = i < theirs.Length ? theirs[i] : 0;
            if (a != b)
            {
                return a < b;
            }
        }
        // Equal versions are not older.
        return false;
    }
}

/// <summary>What the student's screen receives.</summary>
public sealed class AppMessageModel
{
    public string Key { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public string Body { get; set; } = string.Empty;
    /// <summary>"Update" or "Message" - how the screen words the button.</summary>
    public string Kind { get; set; } = "Message";
    public string? ActionText { get; set; }
    public string? ActionLink { get; set; }
}

/// <summary>What an admin fills in, and the screen edits echo back.</summary>
public sealed class AppMessageEditModel
{
    public long Id { get; set; }
    public string Title { get; set; } = string.Empty;
    public string Body { get; set; } = string.Empty;
    public long? ExaminationBodyId { get; set; }
    public string? Plan { get; set; }
    public DateTime StartsOn { get; set; }
    public DateTime EndsOn { get; set; }
    public bool IsActive { get; set; } = true;
    public string? ActionText { get; set; }
    public string? ActionLink { get; set; }

    /// <summary>Empty when it can be saved.</summary>
    public List<string> Validate()
    {
        var issues = new List<string>();
        // These limits match the entity's MaxLength for Title and Body.
        if (string.IsNullOrWhiteSpace(Title) || Title.Length > 80)
            issues.Add("A title of up to 80 characters is needed.");
        if (string.IsNullOrWhiteSpace(Body) || Body.Length > 400)
            issues.Add("A message of up to 400 characters is needed.");
        // Equal start and end times are rejected too.
        if (EndsOn <= StartsOn)
            issues.Add("It must end after it starts.");
        if (Plan is not null && !AppMessageRules.Plans.Contains(Plan))
            issues.Add("Unknown plan.");
        if (!string.IsNullOrEmpty(ActionLink))
        {
            // Only the scheme prefix is checked, ignoring case.
            if (!ActionLink.StartsWith("welmeren://", StringComparison.OrdinalIgnoreCase)
                && !ActionLink.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                issues.Add("Links must be an app link (welmeren://) or an https page.");
        }
        // A button needs both parts; a message with neither is text only.
        if (string.IsNullOrEmpty(ActionLink) != string.IsNullOrEmpty(ActionText))
            issues.Add("A button needs both its text and its link.");
        return issues;
    }
}
