using System.ComponentModel.DataAnnotations;

namespace GalneZo.Domain.Models.DatabaseModels.QuestionReportModels;

/// <summary>
/// A student tells us a question is wrong, says what is wrong with it, and someone on our
/// side opens it, sees what changed, and closes it.
///
/// Nothing here feeds <see cref="RecommendationModels.RecommendationRules"/>: this says the
/// question is broken, not that the student finds it hard.
/// </summary>
public class QuestionReport : BaseDatabaseClass
{
    public long QuestionId { get; set; }
    public long ExaminationId { get; set; }
    public long UserId { get; set; }
    /// <summary>
    /// Holds one of the QuestionReportReasons values; the longest fits within 30.
    /// </summary>
    [MaxLength(30)]
    public string Reason { get; set; } = QuestionReportReasons.Other;
    [MaxLength(1000)]
    public string? Comment { get; set; }
    /// <summary>
    /// Every report starts Open; IsClosed decides when it counts as closed.
    /// </summary>
    [MaxLength(20)]
    public string Status { get; set; } = QuestionReportStatus.Open;
    [MaxLength(500)]
    public string? ResolutionNote { get; set; }
}

public static class QuestionReportStatus
{
    public const string Open = "Open";
    public const string Resolved = "Resolved";
    public const string Dismissed = "Dismissed";

    /// <summary>
    /// Exact, case-sensitive match. Any other string, unknown ones included, counts as still open.
    /// </summary>
    public static bool IsClosed(string status) => status is Resolved or Dismissed;
}

/// <summary>
/// Why a student is flagging a question. The student sees only the label; the stored value
/// is fixed so the admin list, exports and any future sort agree on it.
/// </summary>
public static class QuestionReportReasons
{
    public const string WrongAnswer = "WrongAnswer";
    public const string Typo = "Typo";
    public const string Unclear = "Unclear";
    public const string DisplayProblem = "DisplayProblem";
    public const string Other = "Other";

    /// <summary>Stored value to the words the student picks between, in the same order.</summary>
    public static readonly IReadOnlyDictionary<string, string> Labels =
        new Dictionary<string, string>
        {
            [WrongAnswer] = "The marked answer is wrong",
            [Typo] = "Spelling or grammar mistake",
            [Unclear] = "The question is unclear",
            [DisplayProblem] = "Something doesn't display properly",
            [Other] = "Something else"
        };
}
