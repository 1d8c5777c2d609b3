/*
 * Maps numeric question type ids to an answer control and a presentation mode, and rewrites a
 * question's HTML for a mixed exam. Both switches are pure lookups with fallbacks, and
 * ExamQuestion reads them for Kind and Presentation. DisplayHtml replaces an information-only
 * spoken or recorded item with its first heading plus a fixed listening instruction. It turns a
 * demarcator item into a section heading and prompt; question text is HTML-encoded before being
 * wrapped in markup.
 */
using GalneZo.AppCore.Localization;
using GalneZo.Domain.Constant;

namespace GalneZo.AppCore.Exam
{
    /// <summary>What kind of answer control a question type needs, and how a
    /// question is presented in a mixed exam.</summary>
    public static class QuestionKinds
    {
        /// <summary>How a sitting presents a question.</summary>
        public static QuestionPresentation PresentationFor(long typeId) => typeId switch
        {
            5 or 7 or 11 or 12 or 17 or 19 or 25 => QuestionPresentation.Spoken,
            13 or 15 or 16 or 18 or 22 or 23 or 24 => QuestionPresentation.Recording,
            34 => QuestionPresentation.Video,
            _ => QuestionPresentation.Text
        };

        /// <summary>
        /// Unlisted ids fall to Info, which ExamQuestion treats as not answerable, so they drop out
        /// of AnswerableCount.
        /// </summary>
        public static AnswerKind For(long typeId) => typeId switch
        {
            1 or 5 or 15 or 27 => AnswerKind.SingleChoice,
            2 or 11 or 13 => AnswerKind.MultipleChoice,
            3 or 12 or 22 => AnswerKind.ShortText,
            9 or 17 or 23 => AnswerKind.LongText,
            30 => AnswerKind.Numeric,
            31 => AnswerKind.Code,
            4 or 19 or 24 => AnswerKind.Sketch,
            7 or 8 or 18 => AnswerKind.Recording,
            26 => AnswerKind.Matching,
            28 => AnswerKind.Cloze,
            29 => AnswerKind.Ordering,
            32 => AnswerKind.Hotspot,
            33 => AnswerKind.TableGrid,
            _ => AnswerKind.Info
        };

        /// <summary>What is written over the question in a mixed exam: a short
        /// section heading and the words that announce a listening part. Every
        /// other question keeps its own wording.</summary>
        public static string DisplayHtml(ExamQuestion q)
        {
            var presentation = PresentationFor(q.TypeId);
            // A Recording item is rewritten only when it has an AudioUrl, while a Spoken item
            // needs none.
            if (q.Kind == AnswerKind.Info
                && ((presentation == QuestionPresentation.Recording && q.AudioUrl is not null)
                    || presentation == QuestionPresentation.Spoken))
            {
                // With no heading found, only the instruction paragraph is returned.
                var heading = FirstHeading(q.Html);
                return (heading is null ? string.Empty : "<h3>" + System.Net.WebUtility.HtmlEncode(heading) + "</h3>")
                            + "<p>" + System.Net.WebUtility.HtmlEncode(Loc.T(@"Play the recording and answer the questions that follow. You can read the script in your results after the test.")) + "</p>";
            }
            // Example: "<p>Reading Questions</p>" becomes "Reading" and then the heading "Reading
            // section". If nothing is left after removing "Questions", the original HTML is kept.
            return q.TypeId == QuestionTypeConstant.QuestionDemacator
                ? (PlainText(q.Html).Replace("Questions", string.Empty, System.StringComparison.OrdinalIgnoreCase).Trim() is { Length: > 0 } title
                    ? $@"<h3>{System.Net.WebUtility.HtmlEncode(Loc.F(@"{0} section", title))}</h3>" + $@"<p>{System.Net.WebUtility.HtmlEncode(Loc.F(@"The next questions are the {0} part of the paper. Press Next to begin.", title))}</p>"
                    : q.Html)
                : q.Html;
        }

        private static string? FirstHeading(string? html)
        {
            // The lazy, single-line match takes the first h1 to h4 heading, even across lines.
            var match = System.Text.RegularExpressions.Regex.Match(html ?? string.Empty, @"<h[1-4][^>]*>(.*?)</h[1-4]>",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
            var title = match.Success ? PlainText(match.Groups[1].Value) : null;
            // A heading that is blank once its tags are stripped counts as none.
            return string.IsNullOrWhiteSpace(title) ? null : title;
        }

        /// <summary>
        /// Tags become spaces so neighbouring words stay apart, and non-breaking spaces are
        /// normalised so Trim removes them.
        /// </summary>
        private static string PlainText(string? html)
            => System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(html ?? string.Empty, "<[^>]+>", " ")).Replace('\u00A0', ' ').Trim();
    }
}
