namespace GalneZo.Domain.Models.DatabaseModels.LeaderboardModels;

/// <summary>
/// A student's points for one week in one body, so leaderboards stay separated by body.
/// </summary>
public class WeeklyPoints : BaseDatabaseClass
{
    public long UserId { get; set; }
    /// <summary>
    /// Points are split by body as well as by week; WeekStart is a Monday, as
    /// ProgressRules.WeekStart gives.
    /// </summary>
    public long ExaminationBodyId { get; set; }
    /// <summary>Monday.</summary>
    public DateTime WeekStart { get; set; }
    public int Points { get; set; }
}
