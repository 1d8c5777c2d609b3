namespace GalneZo.Domain.Models.DatabaseModels.RecommendationModels;

/// <summary>The paper suggested after a result, and a harder one behind a plan.</summary>
public class NextPaperModel
{
    public bool HasNext { get; set; }
    public long? ExaminationId { get; set; }
    public string Name { get; set; } = string.Empty;
    public int Questions { get; set; }
    public int Minutes { get; set; }
    public string Reason { get; set; } = string.Empty;
    public long? UpgradeExaminationId { get; set; }
    public string? UpgradePlan { get; set; }
}

/// <summary>One paper that RecommendationRules weighs.</summary>
public class PaperCandidate
{
    public long ExaminationId { get; set; }
    public long TierId { get; set; }
    public int Questions { get; set; }
    public int Minutes { get; set; }
    public string Scope { get; set; } = string.Empty;
    public Dictionary<long, double> TopicShares { get; set; } = new();
    public bool OpenToUser { get; set; }
    public bool Started { get; set; }
    public bool Finished { get; set; }
    public int Shown { get; set; }
    public int FinishedAfterShown { get; set; }
}
