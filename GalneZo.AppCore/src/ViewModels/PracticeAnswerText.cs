using GalneZo.AppCore.Exam;
using GalneZo.AppCore.Localization;

namespace GalneZo.AppCore.ViewModels;

/// <summary>
/// Turns a recorded answer key — a typed/stored string, never a live
/// control — into copy a reviewer can actually read. A Matching answer is
/// an id/id map until this runs. Pure, so it is unit-testable without a
/// toolkit.
/// </summary>
public static class PracticeAnswerText
{
    /// <summary>
    /// The display string for one question's recorded answer.
    /// </summary>
    public static string For(ExamQuestion q, string key)
    {
        // A blank or whitespace-only key returns empty before any kind is parsed, so no case below
        // ever sees an empty answer.
        if (string.IsNullOrWhiteSpace(key)) return string.Empty;
        switch (q.Kind)
        {
            case AnswerKind.Numeric:
            {
                var parts = key.Split('|');
                // The key is "value|tolerance". The tolerance is shown only when it is non-empty
                // and not "0": "3.5|0.1" gives "3.5 (± 0.1)", and "3.5|0" gives "3.5". A key with
                // any other number of '|' parts shows only its first part.
                if (parts.Length == 2
                    && parts[1].Trim() is { Length: > 0 } tol
                    && tol != "0")
                    return parts[0].Trim() + " (± " + tol + ")";
                return parts[0].Trim();
            }
            case AnswerKind.MultipleChoice:
                return string.Join(", ", AnswerFormat.SplitChoices(key));
            case AnswerKind.Matching:
            {
                var (prompts, options) = StructuredAnswers.Matching(q.StructuredData);
                return string.Join("\n", StructuredAnswers.ParsePairs(key)
                    .Select(p => Label(prompts, p.Key) + " → " + Label(options, p.Value)));
            }
            case AnswerKind.TableGrid:
            {
                var (rows, _) = StructuredAnswers.TableGrid(q.StructuredData);
                // Only the row id is turned into a label; the cell value is shown as recorded.
                return string.Join("\n", StructuredAnswers.ParsePairs(key)
                    .Select(p => Label(rows, p.Key) + ": " + p.Value));
            }
            case AnswerKind.Ordering:
            {
                var ordering = StructuredAnswers.OrderingItems(q.StructuredData);
                // Ids are separated by '/', and blanks and padding are dropped, so "b / a/" shows
                // label b → label a.
                return string.Join(" → ", key.Split('/',
                    StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                    .Select(id => Label(ordering, id)));
            }
            default:
                return Plain(key);
        }
    }

    /// <summary>Editor HTML collapsed to plain text — for one line of a
    /// review summary where the learner's own wording is what matters.</summary>
    public static string Plain(string? html) => StructuredAnswers.PlainText(html);

    /// <summary>
    /// An id with no matching item, or with empty text, is shown as the raw id.
    /// </summary>
    private static string Label(IReadOnlyList<IdText> items, string id)
    {
        var text = items.FirstOrDefault(i => i.Id == id)?.Text;
        return string.IsNullOrEmpty(text)
            ? id
            // Option text is rich HTML; render it as words for this one line.
            : StructuredAnswers.PlainText(text);
    }
}
