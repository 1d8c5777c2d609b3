using GalneZo.AppCore.Localization;

namespace GalneZo.AppCore.ViewModels;

/// A paper shown in the catalog, with the user's access for the level already decided.
public sealed record PaperItem(
    long Id,
    string Name,
    string Meta,
    string LevelText,
    string RequiredPlan,
    bool IsFree,
    bool IsLocked,
    string CompetitionText,
    long ExaminationTeirId,
    int Questions,
    TimeSpan Time)
{
    /// <summary>
    /// Any paper that isn't free counts here, even when the user's plan already unlocks it.
    /// </summary>
    public bool IsPlanPaper => !IsFree;
    /// <summary>
    /// Only a null or empty CompetitionText means the paper has no competition.
    /// </summary>
    public bool HasCompetition => !string.IsNullOrEmpty(CompetitionText);

    /// Spoken for the paper's card so a screen reader announces what the tap does and why,
    /// e.g. "Practice paper. Saberes. 8 questions · 5 min. Needs the Core plan."
    public string Description => string.Concat(
        $"{Name}. {LevelText}. {Meta}.",
        IsLocked ? Loc.F(" Needs the {0} plan.", RequiredPlan) : string.Empty);
}
