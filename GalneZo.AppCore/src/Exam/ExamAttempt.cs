using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationQuestionServiceModels;

namespace GalneZo.AppCore.Exam
{
    /// <summary>
    /// A question as the candidate sees it.
    /// </summary>
    public sealed class ExamQuestion
    {
        public long Id { get; set; }
        public long TypeId { get; set; }
        /// <summary>
        /// Kind and Presentation are derived from TypeId on every read, so changing TypeId changes
        /// both.
        /// </summary>
        public AnswerKind Kind => QuestionKinds.For(TypeId);
        public QuestionPresentation Presentation => QuestionKinds.PresentationFor(TypeId);
        public bool IsAnswerable => Kind != AnswerKind.Info;
        public int Number { get; set; }
        public long? TopicId { get; set; }
        public string? TopicName { get; set; }
        public string? ImageUrl { get; set; }
        public string? AudioUrl { get; set; }
        public string? VideoUrl { get; set; }
        public string Html { get; set; } = string.Empty;

        /// <summary>Display text of each choice, in order.</summary>
        public List<string> Options { get; set; } = new();

        public Dictionary<string, string> OptionImages { get; set; } = new();

        public string? StructuredData { get; set; }

        public TimeSpan Time { get; set; }
    }

    /// <summary>A point on a sketched answer.</summary>
    public sealed record SketchPoint(float X, float Y);

    public sealed class PracticeFeedback
    {
        public string CorrectAnswer { get; set; } = string.Empty;
        public string Explanation { get; set; } = string.Empty;
        public bool? IsCorrect { get; set; }
    }

    /// <summary>
    /// An answer counts only when Text is not blank or ImageBase64 is non-empty. A flag alone, or
    /// whitespace-only text, does not count.
    /// </summary>
    public sealed class SavedAnswer
    {
        /// <summary>Free text or numerals; the choice is recorded in <see cref="AnswerFormat"/> form.</summary>
        public string Text { get; set; } = string.Empty;

        /// <summary>A sketched answer, base64-encoded.</summary>
        public string? ImageBase64 { get; set; }

        /// <summary>
        /// The candidate's raw strokes, so an answer can be reopened and
        /// edited.
        /// </summary>
        public List<List<SketchPoint>>? Strokes { get; set; }

        public bool Flagged { get; set; }
        public DateTime ChangedUtc { get; set; }
        public bool Synced { get; set; }

        /// <summary>The answer counts only when there is something to mark.</summary>
        public bool HasAnswer => !string.IsNullOrWhiteSpace(Text) || !string.IsNullOrEmpty(ImageBase64);

        /// <summary>The grading shown in practice.</summary>
        public PracticeFeedback? Check { get; set; }

        /// <summary>Whether there is a grading to show.</summary>
        public bool IsChecked => Check is not null;
    }

    /// <summary>
    /// One attempt at an examination.
    /// </summary>
    public sealed class ExamAttempt
    {
        public long SessionId { get; set; }
        public long ExaminationId { get; set; }
        public string PaperName { get; set; } = string.Empty;
        public string ExamName { get; set; } = string.Empty;
        public List<ExamQuestion> Questions { get; set; } = new();

        /// <summary><see cref="ExamQuestion.Id"/> → answer.</summary>
        public Dictionary<long, SavedAnswer> Answers { get; set; } = new();

        public DateTime StartedUtc { get; set; }

        /// <summary>How long the attempt may run. <c>TimeSpan.Zero</c> = untimed.</summary>
        public TimeSpan Duration { get; set; }

        /// <summary>
        /// This is not bounds-checked here, so callers must keep it within Questions.
        /// </summary>
        public int CurrentIndex { get; set; }

        /// <summary>
        /// Personal practice.
        /// </summary>
        public bool IsPractice { get; set; }

        /// <summary>
        /// Reviewing graded work.
        /// </summary>
        public bool IsReview { get; set; }

        /// <summary>
        /// The day being drilled, or <c>null</c> when this is not a drill.
        /// </summary>
        public string? DrillDay { get; set; }

        /// <summary>
        /// The practice body this drill belongs to.
        /// </summary>
        public long DrillBodyId { get; set; }

        /// <summary>
        /// Whether this sitting runs from a downloaded paper.
        /// </summary>
        public bool IsOffline { get; set; }

        public string? Watermark { get; set; }

        /// <summary>
        /// Derived from DrillDay, so it is not written to JSON. HasNoSession is handled the same
        /// way.
        /// </summary>
        [JsonIgnore] public bool IsDrill => DrillDay is not null;

        /// <summary>
        /// There is no session record while reviewing or drilling.
        /// </summary>
        [JsonIgnore] public bool HasNoSession => IsReview || IsDrill;

        /// <summary>
        /// A zero or negative Duration means the attempt is untimed.
        /// </summary>
        public bool IsTimed => Duration > TimeSpan.Zero;
        public int AnswerableCount => Questions.Count(q => q.IsAnswerable);
        /// <summary>
        /// Only answerable questions present in Questions are counted. Answers stored under any
        /// other id are ignored.
        /// </summary>
        public int AnsweredCount => Questions.Count(q => q.IsAnswerable && Answers.TryGetValue(q.Id, out var a) && a.HasAnswer);
        /// <summary>
        /// Unlike AnsweredCount, this counts every flagged entry in Answers, including entries for
        /// Info questions or ids not in Questions.
        /// </summary>
        public int FlaggedCount => Answers.Values.Count(a => a.Flagged);

        public TimeSpan Remaining(DateTime utcNow)
        {
            // Untimed attempts report TimeSpan.MaxValue, so they never run out.
            if (!IsTimed) return TimeSpan.MaxValue;
            // StartedUtc and utcNow must both be UTC. For example, 60 minutes started at 10:00
            // leaves 15 minutes at 10:45. At 11:05 the negative result is clamped to zero.
            var left = Duration - (utcNow - StartedUtc);
            return left > TimeSpan.Zero ? left : TimeSpan.Zero;
        }

        /// <summary>
        /// Reading an answer stores an empty one on first access, so Answers can hold entries with
        /// nothing in them. Such entries do not count as answered.
        /// </summary>
        public SavedAnswer AnswerFor(long questionId)
            => Answers.TryGetValue(questionId, out var a) ? a : (Answers[questionId] = new SavedAnswer());
    }

    /// <summary>What submitting produced.</summary>
    public sealed record SubmitResult(
        SubmitOutcome Outcome,
        int Percentage = 0,
        string? Headline = null,
        string? Message = null);

    /// <summary>
    /// How an answer to a choice question is written when it is sent back.
    /// Multi-select picks are joined with "/".
    /// </summary>
    public static class AnswerFormat
    {
        /// <summary>The "no answer" marker.</summary>
        public const string NoAnswer = "nill";

        /// <summary>
        /// The placeholder text sent for an answer given as an image.
        /// </summary>
        public const string SketchText = "see image for ImageAnswer for answer";

        /// <summary>Multi-select picks → the stored answer string.</summary>
        public static string JoinChoices(IEnumerable<string> selected) => string.Join("/", selected);

        /// <summary>The stored answer string → its picks.</summary>
        public static IReadOnlyList<string> SplitChoices(string answer)
            => answer.Split('/', System.StringSplitOptions.RemoveEmptyEntries | System.StringSplitOptions.TrimEntries);

        /// <summary>What is stored for an unanswered question becomes empty.</summary>
        public static string Clean(string? apiAnswer) => apiAnswer is null or NoAnswer ? string.Empty : apiAnswer;

        /// <summary>
        /// These are the kinds answered by typing. Cloze, Matching and the other structured kinds
        /// are not included.
        /// </summary>
        internal static bool IsTextKind(AnswerKind kind)
            => kind == AnswerKind.ShortText || kind == AnswerKind.LongText ||
               kind == AnswerKind.Numeric || kind == AnswerKind.Code;
    }

    /// <summary>
    /// One examination already downloaded for a sitting with no connection,
    /// as the cached list reports it.
    /// </summary>
    public sealed record OfflineEntry(
        long ExaminationId,
        string PaperName,
        string ExamName,
        int Minutes,
        DateTime ExpiresUtc);

    /// <summary>
    /// One examination downloaded for a sitting with no connection.
    /// </summary>
    public sealed class OfflinePaper
    {
        public long ExaminationId { get; set; }
        public string PaperName { get; set; } = string.Empty;
        public string ExamName { get; set; } = string.Empty;
        public int Minutes { get; set; }
        public DateTime ExpiresUtc { get; set; }
        public string Watermark { get; set; } = string.Empty;

        public List<ExamainationAPIGetSingleResponseModel> Questions { get; set; } = new();
    }
}
