using GalneZo.Domain.Constant;

namespace GalneZo.Domain.Models.DatabaseModels.ReadinessModels;

/// <summary>
/// How ready a student is for the body's real exam. Recency-weighted over the
/// newest few mocks.
/// </summary>
public static class ReadinessRules
{
    public const int WindowDays = 90;
    public const int MocksUsed = 5;
    public const int SessionsForTopics = 15;
    public const int MinAnswersPerTopic = 3;
    public static readonly long[] RealDifficultyTiers =
    {
        ExaminationTeirConstant.FreeExam,
        ExaminationTeirConstant.PupilExam,
        ExaminationTeirConstant.StandardExam
    };

    /// <summary>
    /// Newest result counts 5, oldest of five counts 1. Null for no results.
    /// </summary>
    public static int? Predict(IReadOnlyList<int> newestFirst)
    {
        // Callers must pass results newest first; only the first five count.
        var recent = newestFirst.Take(MocksUsed).ToList();
        if (recent.Count == 0)
        {
            return null;
        }

        var weighted = 0.0;
        var weight = 0.0;
        for (var i = 0; i < recent.Count; i++)
        {
            // Weights start at 5 even with fewer results: [80, 60] gives (400 + 240) / 9 = 71.1,
            // so 71.
            var w = MocksUsed - i;
            weighted += recent[i] * w;
            weight += w;
        }

        // Math.Round rounds halves to even, so 70.5 gives 70 and 71.5 gives 72.
        return (int)Math.Round(weighted / weight);
    }

    /// <summary>High needs several recent mocks; medium is a start.</summary>
    public static string Confidence(int mocks, int daysSinceLast) => mocks switch
    {
        0 => ReadinessConfidence.None,
        1 => ReadinessConfidence.Low,
        >= 4 when daysSinceLast <= 30 => ReadinessConfidence.High,
        _ => ReadinessConfidence.Medium
    };
}

/// <summary>
/// The whole readiness picture for one body, carried to the screen.
/// </summary>
public sealed class ReadinessModel
{
    public long ExaminationBodyId { get; set; }
    public bool Enabled { get; set; } = true;
    public int? Predicted { get; set; }
    /// <summary>
    /// Matches what Confidence returns for zero mocks.
    /// </summary>
    public string Confidence { get; set; } = ReadinessConfidence.None;
    public decimal? PassPercent { get; set; }
    public int? PointsFromPass { get; set; }
    public int MockCount { get; set; }
    /// <summary>Results used for the headline, newest first.</summary>
    public List<ReadinessScore> Recent { get; set; } = new();
    /// <summary>Mocks at the body's harder tiers.</summary>
    public int HarderCount { get; set; }
    public int? HarderAverage { get; set; }
    public int TopicsPractised { get; set; }
    public int TopicsTotal { get; set; }
    public List<ReadinessTopic> Weakest { get; set; } = new();
    public List<ReadinessTopic> Strongest { get; set; } = new();
}

public sealed class ReadinessScore
{
    public string PaperName { get; set; } = string.Empty;
    public int Percentage { get; set; }
    public DateTime Date { get; set; }
}

public sealed class ReadinessTopic
{
    public long TopicId { get; set; }
    public string Name { get; set; } = string.Empty;
    public int Right { get; set; }
    public int Total { get; set; }
    /// <summary>
    /// Zero answers gives 0 rather than dividing by zero; 2 of 3 right shows 67.
    /// </summary>
    public int Percentage => Total == 0 ? 0 : (int)Math.Round(100.0 * Right / Total);
}
