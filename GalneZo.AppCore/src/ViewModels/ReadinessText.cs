using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Services;
using GalneZo.Domain.Models.DatabaseModels.ExamProfileModels;
using GalneZo.Domain.Models.DatabaseModels.ReadinessModels;

namespace GalneZo.AppCore.ViewModels;

/// <summary>One row in the "how you are scoring" strip.</summary>
public sealed record ReadinessScoreItem(string PaperName, string DateText, string Score);

/// <summary>A topic row with its detail and percentage.</summary>
public sealed record ReadinessTopicItem(string Name, string Detail, int Percentage);

/// <summary>Readiness copy, kept out of the ViewModel.</summary>
public static class ReadinessText
{
    /// <summary>Honest about how much evidence there is behind the number.</summary>
    public static string Confidence(ReadinessModel r) => r.Confidence switch
    {
        "Low" => Loc.T("Based on 1 mock - take another to firm this up"),
        "Medium" => Loc.F("Based on {0} mocks · medium confidence", r.MockCount),
        "High" => Loc.F("Based on {0} recent mocks · high confidence", r.MockCount),
        _ => Loc.T("Take a full mock paper to see how ready you are")
    };

    /// <summary>"7 points above the pass mark". Null when there is no distance from a pass mark.</summary>
    public static string? Pass(ReadinessModel r, ExamProfileModel profile)
    {
        // No distance from the pass mark means no line at all, so callers must handle null.
        if (r.PointsFromPass is not { } points) return null;
        var threshold = profile.PassLabel.ToLowerInvariant();
        return points switch
        {
            > 0 => points == 1 ? Loc.F("1 point above the {0} mark", threshold) : Loc.F("{0} points above the {1} mark", points, threshold),
            0 => Loc.F("Right on the {0} mark", threshold),
            _ => points == -1 ? Loc.F("1 point below the {0} mark", threshold) : Loc.F("{0} points below the {1} mark", -points, threshold)
        };
    }

    /// <summary>The headline line: the score in the profile's own terms, plus how sure we are.</summary>
    public static string Summary(ReadinessModel r, ExamProfileModel profile)
    {
        if (r.Predicted is not { } score) return Loc.T("Take a full mock paper to see how ready you are");
        var view = ExamProfiles.Predicted(profile, score);
        // Only grade scales add a bracketed part, the text before the first " · " in Detail: "B"
        // with "x · y" gives "B (x)". A null or empty Detail keeps the bare headline.
        var headline = view.Detail is { Length: > 0 } detail && profile.ScoreScale == "Grade"
            ? Loc.F("{0} ({1})", view.Headline, detail.Split(" · ")[0])
            : view.Headline;
        // Confidence is lowercased before lookup, so "High" is looked up as "high".
        return Loc.F("Predicted {0} · {1} confidence", headline, Loc.T(r.Confidence.ToLowerInvariant()));
    }
}
