// Stand-in for the app's Core API server: marks a sitting against the answer keys and writes
// the result page in the form the app's ResultContent parses.
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using GalneZo.AppCore.Exam;
using GalneZo.AppCore.Results;
using GalneZo.AppCore.Services;
using GalneZo.Domain.Constant;
using GalneZo.Domain.Helper;
using GalneZo.Domain.Models.DatabaseModels;
using GalneZo.Domain.Models.DatabaseModels.ExamProfileModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExamineeAnswerControllerServiceModels;

namespace GalneZo.Stubs.CoreApi;

public sealed record TopicScore(long TopicId, string Name, int Right, int Marked)
{
    public int Percent => Marked == 0 ? 0 : 100 * Right / Marked;
}

public static class Marking
{
    /// <summary>
    /// Whether the answer (in the app's wire form for the kind) matches the key. Null when the
    /// question has no key, so a teacher marks it and it stays out of the score.
    /// </summary>
    public static bool? Mark(Question q, string? answer)
    {
        if (string.IsNullOrWhiteSpace(q.Key)) return null;
        var given = AnswerFormat.Clean(answer);
        if (string.IsNullOrWhiteSpace(given)) return false;
        return QuestionKinds.For(q.TypeId) switch
        {
            AnswerKind.MultipleChoice => Picks(given).ToHashSet(StringComparer.OrdinalIgnoreCase).SetEquals(Picks(q.Key)),
            AnswerKind.Ordering => Picks(given).SequenceEqual(Picks(q.Key), StringComparer.OrdinalIgnoreCase),
            AnswerKind.Matching or AnswerKind.TableGrid => SamePairs(StructuredAnswers.ParsePairs(given), StructuredAnswers.ParsePairs(q.Key)),
            AnswerKind.Cloze => Blanks(q, given).SequenceEqual(Blanks(q, q.Key), Loose),
            AnswerKind.Numeric => Numeric(given, q.Key),
            _ => Judged(given, q.Key),
        };
    }

    /// <summary>
    /// A text answer judged the way the app's own result review judges it (ResultContent), so the
    /// score, the "Suggested Mark" and the review agree.
    /// </summary>
    private static bool? Judged(string given, string key)
    {
        var block = new StringBuilder("<div class=\"question\">");
        YourAnswer(block, given);
        Line(block, "Correct Answer", key);
        return ResultContent.Parse(block.Append("</div>").ToString()).Questions[0].IsCorrect;
    }

    /// <summary>The reply to a practice check: whether the answer was right, with the key and its explanation.</summary>
    public static PracticeCheckModel Check(Question q, bool? right)
        => new() { IsCorrect = right, CorrectAnswer = q.Key, Explanation = q.Explanation };

    /// <summary>Right and marked answers per topic, for the section lines and the next-paper pick.</summary>
    public static List<TopicScore> Topics(Store store, Paper paper, Session session)
        => Marked(paper, session)
            .Where(m => m.Question.TopicId is not null)
            .GroupBy(m => m.Question.TopicId!.Value)
            .Select(g => new TopicScore(g.Key, store.Topics.GetValueOrDefault(g.Key, "Other"), g.Count(m => m.Right), g.Count()))
            .ToList();

    /// <summary>Marks an ended sitting into its result row.</summary>
    public static ExamineeResult Result(Store store, Paper paper, Session session, long resultId)
    {
        var marked = Marked(paper, session).ToList();
        var percentage = marked.Count == 0 ? 0 : 100 * marked.Count(m => m.Right) / marked.Count;
        var profile = store.ProfileFor(paper.BodyId);
        // Bands and scaled marks are read off the profile's scale; other scales show the percentage.
        session.ScoreLabel = profile.ScoreScale is ExamScoreScales.Band or ExamScoreScales.Scaled
            ? ExamProfiles.Predicted(profile, percentage).Headline
            : null;
        var now = DateTime.UtcNow;

        var html = new StringBuilder();
        Line(html, "Examination", paper.Name);
        Line(html, "Level", PlanWording.LevelForTier(paper.TierId));
        Line(html, "Date", now.ToString("d MMM yyyy HH:mm 'UTC'", CultureInfo.InvariantCulture));
        Line(html, "Overall Score", session.ScoreLabel is null ? $"{percentage}%" : $"{session.ScoreLabel} ({percentage}%)");
        foreach (var topic in Topics(store, paper, session))
            Line(html, topic.Name, $"{topic.Percent}%");

        foreach (var q in paper.Answerable)
        {
            var given = AnswerFormat.Clean(session.Answers.GetValueOrDefault(q.Id)?.Text);
            var right = Mark(q, given);
            html.Append("<div class=\"question\">");
            Line(html, "Question", StructuredAnswers.PlainText(q.Text));
            YourAnswer(html, given);
            if (right is not null) Line(html, "Correct Answer", q.Key);
            Line(html, "Answer Description", right is null ? Join(q.Explanation, "A teacher marks this answer.") : q.Explanation);
            if (right is not null) Line(html, "Suggested Mark", right.Value ? "1/1" : "0/1");
            html.Append("</div>");
        }

        return new ExamineeResult
        {
            Id = resultId, DateCreated = now, CreatedById = session.UserId, LastUpdatedOn = now,
            ExaminationBodyId = paper.BodyId, ExaminationName = paper.Name, IsPractice = session.IsPractice,
            Percentage = percentage, ResultContent = html.ToString()
        };
    }

    private static IEnumerable<(Question Question, bool Right)> Marked(Paper paper, Session session)
        => paper.Questions
            .Select(q => (q, right: Mark(q, session.Answers.GetValueOrDefault(q.Id)?.Text)))
            .Where(x => x.right is not null)
            .Select(x => (x.q, x.right!.Value));

    private static void Line(StringBuilder html, string label, string value)
        => html.Append("<p><b>").Append(WebUtility.HtmlEncode(label)).Append(":</b> ").Append(WebUtility.HtmlEncode(value)).Append("</p>");

    private static void YourAnswer(StringBuilder html, string given)
        => html.Append("<p><b>Your Answer:</b> ").Append(AnswerFormatting.ToResultHtml(given)).Append("</p>");

    private static string Join(string a, string b) => string.IsNullOrWhiteSpace(a) ? b : a + " " + b;

    private static IReadOnlyList<string> Picks(string answer) => AnswerFormat.SplitChoices(answer);

    private static bool SamePairs(Dictionary<string, string> given, Dictionary<string, string> key)
        => given.Count == key.Count && key.All(k => given.TryGetValue(k.Key, out var v) && Loose.Equals(v, k.Value));

    private static List<string> Blanks(Question q, string answer)
        => StructuredAnswers.ClozeValues(StructuredAnswers.ClozeParts(q.Text), answer);

    /// <summary>The key is "value|tolerance"; the tolerance may be left out.</summary>
    private static bool Numeric(string given, string key)
    {
        var parts = key.Split('|');
        return Number(given, out var value) && Number(parts[0], out var expected)
            && Math.Abs(value - expected) <= (parts.Length > 1 && Number(parts[1], out var tolerance) ? Math.Abs(tolerance) : 0) + 1e-9;
    }

    private static bool Number(string s, out double value)
        => double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    /// <summary>Text compared without regard to case, runs of spaces or a closing full stop.</summary>
    private static readonly LooseComparer Loose = new();

    private sealed class LooseComparer : IEqualityComparer<string>
    {
        public bool Equals(string? x, string? y) => string.Equals(Norm(x), Norm(y), StringComparison.OrdinalIgnoreCase);
        public int GetHashCode(string s) => StringComparer.OrdinalIgnoreCase.GetHashCode(Norm(s));
        private static string Norm(string? s) => Regex.Replace(s ?? string.Empty, @"\s+", " ").Trim().TrimEnd('.', '!', '?').Trim();
    }
}
