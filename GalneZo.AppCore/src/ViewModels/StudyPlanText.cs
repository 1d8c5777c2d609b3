/*
 * Builds display text for a study plan. PlanItemView is one plan item with a combined description
 * of title, detail and status. StudyPlanText produces the weekly summary line and the target line,
 * using ExamProfiles to turn raw scores into headlines for the given exam profile.
 */
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Services;
using GalneZo.Domain.Models.DatabaseModels.ExamProfileModels;
using GalneZo.Domain.Models.DatabaseModels.StudyPlanModels;
namespace GalneZo.AppCore.ViewModels;

public sealed record PlanItemView(string Key, string Title, string Detail, bool Done, string Action)
{
    public bool NotDone => !Done;
    public string Description =>
        $"{Title}. {Detail}. {(Done ? Loc.T("Done") : Loc.T("To do"))}";
}

public static class StudyPlanText
{
    /// <summary>
    /// When AskOutcome is set, the prompt replaces the progress count entirely.
    /// </summary>
    public static string Summary(StudyPlanModel p) => p.AskOutcome
        ? Loc.T("How did the real exam go? Tell us")
        : Loc.F("{0} of {1} done this week", p.Done, p.Items.Count);

    public static string? Target(StudyPlanModel p, ExamProfileModel profile)
    {
        if (p.Target is not { } raw) return null;
        var target = Loc.F("Target {0}", ExamProfiles.Predicted(profile, raw).Headline);
        // With target 7 and predicted 7.5, both converted to headlines, this yields "Target … ·
        // predicted …" plus " - on track". A prediction equal to the target also counts as on
        // track, and a missing prediction leaves just the target text.
        return p.Predicted is { } predicted
            ? target + " · predicted " + ExamProfiles.Predicted(profile, predicted).Headline
                + (predicted >= raw ? Loc.T(" - on track") : string.Empty)
            : target;
    }
}
