/*
 * Unit tests for small rules that run without starting the app: the encrypted password survives a
 * change of CurrentCulture between encrypting and decrypting, exam-body abbreviations, how the
 * interface language is chosen from a pick and a device culture, which language is right-to-left,
 * and how deep links map to navigation targets. Each test calls the code under test directly and
 * checks one returned value.
 */
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Services;
using GalneZo.Client.Services.Implementation.ProcessService;
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Tests;

/// <summary>Rules that the sign-in, language and deep-link code rests on.</summary>
public class RulesTests
{
    [Fact]
    public void Password_encryption_round_trips_whatever_the_interface_language()
    {
        var crypto = new ClientCryptoGraphy();
        var settings = new ClientAppsAppsetting { SymetricEncryptKey = "0123456789abcdef", SymetricEncryptIV = "fedcba98" };
        // The current culture is saved so the finally block can put it back, since leaving Arabic
        // set would affect whatever runs next on this thread.
        var culture = System.Globalization.CultureInfo.CurrentCulture;

        try
        {
            // The app encrypts in the learner's language; the server decrypts in its own.
            System.Globalization.CultureInfo.CurrentCulture = new("ar");
            var cipher = crypto.EncryptString("Secret#123", settings);
            // Switching to en-US between the two calls makes a culture-sensitive step on either
            // side break the round trip.
            System.Globalization.CultureInfo.CurrentCulture = new("en-US");

            // The cipher text may hold only the digits 0-9 and the letters A-F, whichever culture
            // produced it.
            Assert.Matches("^[0-9A-F]+$", cipher);
            Assert.Equal("Secret#123", crypto.DecryptString(cipher, settings));
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
    }

    /// <summary>
    /// Short is built from the name: one word is upper-cased whole, several give their initials
    /// with the lower-case "of" left out, and the last row fixes the output "THE " with its
    /// trailing space.
    /// </summary>
    [Theory]
    [InlineData("Waec", "WAEC")]
    [InlineData("General Certificate of Education", "GCE")]
    [InlineData("Joint Admissions and Matriculation Board", "JAMB")]
    [InlineData("The of", "THE ")]
    public void Exam_body_short_names(string name, string expected)
        => Assert.Equal(expected, new ExamBodyItem(1, name, "", "", 0, "").Short);

    /// <summary>
    /// A pick that is not blank wins, and whitespace counts as no pick; otherwise the device
    /// culture is mapped, so pt_BR with an underscore gives pt, zh-TW gives zh-Hans, and the
    /// unknown xx-YY falls back to en.
    /// </summary>
    [Theory]
    [InlineData(null, "pt_BR", "pt")]
    [InlineData("  ", "zh-TW", "zh-Hans")]
    [InlineData("fr", "en-US", "fr")]
    [InlineData(null, "xx-YY", "en")]
    public void Language_resolution_prefers_the_pick_then_the_device(string? picked, string device, string expected)
        => Assert.Equal(expected, LanguageChoice.Resolve(picked, device).Code);

    /// <summary>
    /// Exactly one language may be right-to-left, so adding another will fail here until the
    /// expectation changes.
    /// </summary>
    [Fact]
    public void Arabic_is_the_right_to_left_language()
        => Assert.Equal(["ar"], Loc.Languages.Where(l => l.IsRtl).Select(l => l.Code));

    /// <summary>
    /// The custom scheme and the web host, with or without www, are both accepted; the path chooses
    /// the target, exams/{slug} fills ExamSlug, and the paper id comes from id or paper in the
    /// query. A resultdetails id of 0 opens the results list, and an unknown path goes Home.
    /// </summary>
    [Theory]
    [InlineData("welmeren://paper?id=12", LinkTarget.Paper, null, 12L)]
    [InlineData("https://exampractice.example/exams/ielts?paper=7", LinkTarget.Paper, "ielts", 7L)]
    [InlineData("https://www.exampractice.example/examinationbody?id=5", LinkTarget.ExamBody, null, null)]
    [InlineData("welmeren://resultdetails?id=0", LinkTarget.Results, null, null)]
    [InlineData("welmeren://resultdetails?id=9", LinkTarget.Result, null, null)]
    [InlineData("welmeren://subscription", LinkTarget.Plans, null, null)]
    [InlineData("welmeren://competitionranking?id=3", LinkTarget.Ranking, null, null)]
    [InlineData("welmeren://nowhere", LinkTarget.Home, null, null)]
    public void Deep_links_parse_to_their_targets(string link, LinkTarget target, string? slug, long? paper)
    {
        // The null-forgiving operator is valid only because every row here uses an accepted host.
        var parsed = DeepLinks.Parse(new Uri(link))!;
        Assert.Equal(target, parsed.Target);
        Assert.Equal(slug, parsed.ExamSlug);
        Assert.Equal(paper, parsed.PaperId);
    }

    /// <summary>
    /// A foreign host gives null, not a Home target, so a caller can tell the link was not the
    /// app's own.
    /// </summary>
    [Fact]
    public void Links_from_other_hosts_are_ignored()
        => Assert.Null(DeepLinks.Parse(new Uri("https://elsewhere.example/paper?id=1")));
}
