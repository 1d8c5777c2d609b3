namespace GalneZo.Domain.Models.DatabaseModels.ProgressModels;

/// <summary>What a study session was - a quick round on weak topics is a drill,
/// a full attempt against the clock is a paper.</summary>
public static class StudyKinds
{
    /// <summary>
    /// Drill and Paper use the same text as PlanActions.Drill and PlanActions.Paper.
    /// </summary>
    public const string Drill = "Drill";
    public const string Paper = "Paper";
    public const string Review = "Review";
}
