namespace GalneZo.Domain.Models.DatabaseModels.StudyPlanModels;

/// <summary>
/// What a plan item asks the learner to do. Apps switch on these and route to
/// the drill/review/paper flows.
/// </summary>
public static class PlanActions
{
    /// <summary>
    /// Drill, Review and Paper share their text with StudyKinds. Readiness has no match there.
    /// </summary>
    public const string Drill = "Drill";
    public const string Review = "Review";
    public const string Paper = "Paper";
    public const string Readiness = "Readiness";
}
