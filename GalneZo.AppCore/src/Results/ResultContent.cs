using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;

namespace GalneZo.AppCore.Results;

public static partial class ResultContent
{
    /// <summary>
    /// The lazy match ends the body at the first closing div, so a block is read only up to its
    /// first inner &lt;/div&gt;.
    /// </summary>
    [GeneratedRegex(@"<div class=""question"">(?<body>.*?)</div>",
        RegexOptions.IgnoreCase | RegexOptions.Singleline)]
    private static partial Regex QuestionBlock();

    /// <summary>
    /// The colon must sit inside the bold tag, and a label may contain neither '&lt;' nor ':'.
    /// </summary>
    [GeneratedRegex(
        @"<p>\s*<(?:b|strong)>\s*(?<label>[^<:]+):\s*</(?:b|strong)>\s*(?<value>.*?)</p>",
        RegexOptions.IgnoreCase | RegexOptions.Singleline)]
    private static partial Regex LabelledLine();

    /// <summary>
    /// This takes plain decimals only, with no exponent or thousands separators. Only the first
    /// match in a value is used, so "72.5 / 100" gives 72.5.
    /// </summary>
    [GeneratedRegex(@"-?\d+(\.\d+)?")]
    private static partial Regex Number();

    [GeneratedRegex(@"<[^>]+>")]
    private static partial Regex Tags();

    // Labelled lines that describe the exam or a question rather than a section score.
    private static readonly HashSet<string> NotSections = new(StringComparer.OrdinalIgnoreCase)
    {
        "Examination", "Level", "Date", "Overall Score",
        "Question", "Your Answer", "Correct Answer", "Answer Description",
    };

    public static ParsedResult Parse(string html)
    {
        var sections = new List<SectionScore>();
        var questions = new List<ReviewedQuestion>();
        var notes = new List<string>();

        if (string.IsNullOrWhiteSpace(html))
            return new(sections, questions, notes);

        // Each question block is self-contained, so there's nothing for a
        // per-label index to line up with — the answer is its own neighbour.
        foreach (Match block in QuestionBlock().Matches(html))
        {
            // When a label repeats inside one block, its first occurrence wins.
            var fields = LabelledLine().Matches(block.Groups["body"].Value)
                .GroupBy(m => m.Groups["label"].Value.Trim(), StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.First().Groups["value"].Value.Trim(), StringComparer.OrdinalIgnoreCase);

            var yours = fields.GetValueOrDefault("Your Answer");
            var correct = Text(fields.GetValueOrDefault("Correct Answer"));

            questions.Add(new(
                questions.Count + 1,
                fields.GetValueOrDefault("Question") ?? string.Empty,
                AnswerText(yours),
                correct,
                Text(fields.GetValueOrDefault("Answer Description")),
                Judge(Text(yours), correct),
                fields.TryGetValue("Suggested Mark", out var mark) ? Text(mark) : null));
        }

        // Question blocks are removed first, so their labelled lines can't turn up again as
        // sections or notes.
        var rest = QuestionBlock().Replace(html, string.Empty);

        // Every other labelled line outside the question blocks is a section score.
        // Its value is kept as plain text, with a number read from it where there is one.
        foreach (Match m in LabelledLine().Matches(rest))
        {
            // The label is decoded before the lookup, so an entity-encoded label still matches
            // NotSections.
            var label = WebUtility.HtmlDecode(m.Groups["label"].Value).Trim();
            if (NotSections.Contains(label))
                continue;

            var value = Text(m.Groups["value"].Value);
            var number = Number().Match(value);

            sections.Add(new SectionScore(
                label,
                value,
                number.Success && double.TryParse(number.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : null));
        }

        // Everything that isn't markup and wasn't consumed above.
        foreach (var line in Regex.Split(LabelledLine().Replace(rest, string.Empty), @"</?p>|<br\s*/?>", RegexOptions.IgnoreCase))
        {
            var text = Text(line);
            if (text.Length > 0)
                notes.Add(text);
        }

        return new ParsedResult(sections, questions, notes);
    }

    /// Whether an answer is right. Null when there's no key, or the key is too long
    /// to be a value worth comparing. A blank answer is wrong. A "value|tolerance" key
    /// is checked numerically; anything else is compared as text.
    internal static bool? Judge(string yours, string correct)
    {
        // A key longer than 120 characters yields null, not false.
        if (correct.Length == 0 || correct.Length > 120)
            return null;

        if (yours.Length == 0)
            return false;

        var parts = correct.Split('|');
        // A key with more than one '|', or with a non-numeric side, falls through to the text
        // comparison.
        if (parts.Length == 2 && TryNumber(parts[0], out var expected) && TryNumber(parts[1], out var tolerance))
            return TryNumber(yours, out var given) && Math.Abs(given - expected) <= Math.Abs(tolerance) + 1e-9;

        return string.Equals(Normalise(yours), Normalise(correct), StringComparison.OrdinalIgnoreCase);
    }

    private static bool TryNumber(string s, out double value) =>
        double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    /// <summary>
    /// Slash-separated parts are trimmed and empties dropped, so "a / b" and "a/b/" both become
    /// "a/b".
    /// </summary>
    private static string Normalise(string s) =>
        string.Join('/', s.Split('/', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));

    /// <summary>
    /// Tags become spaces so that adjacent words don't fuse, and whitespace runs then collapse to
    /// single spaces.
    /// </summary>
    private static string Text(string? html) =>
        html is null
            ? string.Empty
            : Regex.Replace(WebUtility.HtmlDecode(Tags().Replace(html, " ")), @"\s+", " ").Trim();

    /// An answer written in the answer editor keeps its line breaks and indentation;
    /// anything else is flattened to plain text.
    internal static string AnswerText(string? html)
    {
        if (html is null || !html.Contains("ae-answer", StringComparison.Ordinal))
            return Text(html);

        var text = Regex.Replace(html, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
        text = Regex.Replace(text, @"<span class=""ae-p"" style=""display:block(?:;margin-left:(?<em>\d+)em)?"">",
            m => "\n" + new string(' ', m.Groups["em"].Success ? 2 * int.Parse(m.Groups["em"].Value) : 0));
        // Tags are removed without a space here so that the indentation built above isn't
        // disturbed.
        text = WebUtility.HtmlDecode(Tags().Replace(text, string.Empty));
        // Three or more newlines collapse to one blank line. Leading newlines are dropped so the
        // answer doesn't open blank.
        return Regex.Replace(text, @"\n{3,}", "\n\n").Trim('\n').TrimEnd();
    }
}
