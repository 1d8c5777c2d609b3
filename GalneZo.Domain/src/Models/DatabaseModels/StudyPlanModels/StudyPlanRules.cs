namespace GalneZo.Domain.Models.DatabaseModels.StudyPlanModels;

/// <summary>
/// Timing values for study plans, in days.
/// </summary>
public static class StudyPlanRules
{
    /// <summary>How long after a sitting to wait before asking what the candidate decided.</summary>
    public const int AskOutcomeAfterDays = 42;

    /// <summary>How long a declined question stays quiet before it is asked again.</summary>
    public const int SnoozeDays = 30;

    /// <summary>How often a mock paper is suggested.</summary>
    public const int MockEveryDays = 14;
}
