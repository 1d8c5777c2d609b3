/*
 * Plain unit tests of the rules that sittings and results rest on. They cover the wire formats of
 * answers, how rich text is turned into text for marking and HTML for display, and the bundled
 * essay editor page. They also cover an attempt's counts and time left, and parsing of the result
 * page's HTML. Each test calls static helpers or an ExamAttempt directly, with no app or server.
 */
using GalneZo.AppCore.Exam;
using GalneZo.AppCore.Results;
using GalneZo.Domain.Helper;

namespace GalneZo.Tests;

/// <summary>The rules a sitting and its result rest on: answers on the wire, counting, and the result page.</summary>
public class ExamRulesTests
{
    [Fact]
    public void Each_kind_of_answer_is_written_and_read_back_in_its_wire_form()
    {
        // Choices join with "/". Splitting trims each piece and drops the empty trailing one.
        Assert.Equal("Bee/Ant", AnswerFormat.JoinChoices(["Bee", "Ant"]));
        Assert.Equal(["Bee", "Ant"], AnswerFormat.SplitChoices(" Bee / Ant /"));
        Assert.Equal("", AnswerFormat.Clean(AnswerFormat.NoAnswer));

        // A pair with an empty value is left out of the joined text.
        Assert.Equal("r1:Fact", StructuredAnswers.JoinPairs([new("r1", "Fact"), new("r2", "")]));
        // Worked case: "c/d" and "d:e:f" are dropped because they do not have exactly one colon,
        // and the later "a:z" overwrites "a:b".
        Assert.Equal(new Dictionary<string, string> { ["a"] = "z" }, StructuredAnswers.ParsePairs("a:b/c/d:e:f/a:z"));

        List<IdText> items = [new("egg", "Egg"), new("larva", "Larva"), new("pupa", "Pupa")];
        Assert.Equal("pupa/egg/larva", StructuredAnswers.JoinOrder(StructuredAnswers.RestoreOrder(items, "pupa/egg/larva")));
        // An order that names an id twice is not used, so the items come back in their own order.
        Assert.Equal(items, StructuredAnswers.RestoreOrder(items, "pupa/egg/egg"));

        var cloze = StructuredAnswers.ClozeParts("Bees {{1}} nectar and {{2}} it.");
        var answer = StructuredAnswers.ClozeAnswer(cloze, ["collect", "turn"]);
        Assert.Equal("Bees collect nectar and turn it.", answer);
        Assert.Equal(["collect", "turn"], StructuredAnswers.ClozeValues(cloze, answer));
        // Text that does not match the cloze's fixed parts gives empty blanks.
        Assert.Equal(["", ""], StructuredAnswers.ClozeValues(cloze, "Wasps collect nectar and turn it."));
    }

    [Fact]
    public void Rich_text_answers_are_marked_as_plain_text_and_shown_without_their_markup()
    {
        var rich = AnswerFormatting.FromEditorHtml("<p><b>Dear</b> Sir</p><ol><li>one</li><li>two</li></ol>");
        Assert.True(AnswerFormatting.IsRich(rich));
        Assert.Equal("**Dear** Sir\n1. one\n2. two", AnswerFormatting.ToMarkingText(rich));
        Assert.Equal("", AnswerFormatting.FromEditorHtml("<p><br></p>"));

        // Text that is not editor output goes to marking unchanged, and the result page escapes
        // its markup.
        Assert.Equal("<b>x</b>", AnswerFormatting.ToMarkingText("<b>x</b>"));
        Assert.Contains("&lt;b&gt;x&lt;/b&gt;", AnswerFormatting.ToResultHtml("<b>x</b>"));
        // The script inside wrapped rich text is gone from the HTML built for display.
        Assert.DoesNotContain("script", AnswerFormatting.ToResultHtml(AnswerFormatting.Wrap("<p>ok<script>x()</script></p>")));
    }

    [Fact]
    public void The_essay_editor_page_holds_the_Quill_script_and_stylesheet()
    {
        static string Resource(string name) => new StreamReader(typeof(AnswerEditor).Assembly.GetManifestResourceStream(name)!).ReadToEnd();
        var page = AnswerEditor.PageHtml("Dear Sir", dark: false);
        Assert.Contains("<style>" + Resource("GalneZo.AppCore.Editor.quill.snow.css") + "</style>", page);
        // The script is inlined with "</script" escaped, so the inline block cannot be closed
        // early.
        Assert.Contains("<script>" + Resource("GalneZo.AppCore.Editor.quill.js").Replace("</script", "<\\/script", StringComparison.OrdinalIgnoreCase) + "</script>", page);
    }

    [Fact]
    public void An_attempt_counts_only_answerable_questions_with_something_to_mark()
    {
        var attempt = new ExamAttempt
        {
            Questions = [new() { Id = 1, TypeId = 14 }, new() { Id = 2, TypeId = 1 }, new() { Id = 3, TypeId = 3 },
                         new() { Id = 4, TypeId = 4 }, new() { Id = 5, TypeId = 30 }],
            Answers =
            {
                [1] = new() { Text = "read", Flagged = true },
                [2] = new() { Text = "A" },
                [3] = new() { Text = "   ", Flagged = true },
                [4] = new() { ImageBase64 = "iVBO" },
                [9] = new() { Text = "stray" },
            },
            StartedUtc = new DateTime(2026, 1, 1, 10, 0, 0, DateTimeKind.Utc), Duration = TimeSpan.FromMinutes(60),
        };

        // Four of the five questions count. The whitespace-only text and the answer to id 9, which
        // no question has, do not count as answered.
        Assert.Equal((4, 2, 2), (attempt.AnswerableCount, attempt.AnsweredCount, attempt.FlaggedCount));
        // Sixty minutes less 45 elapsed leaves 15. Past the end the time left stays at zero.
        Assert.Equal(TimeSpan.FromMinutes(15), attempt.Remaining(attempt.StartedUtc.AddMinutes(45)));
        Assert.Equal(TimeSpan.Zero, attempt.Remaining(attempt.StartedUtc.AddHours(2)));
        attempt.Duration = TimeSpan.Zero;
        // A zero duration means untimed, which gives MaxValue however much time has passed.
        Assert.Equal(TimeSpan.MaxValue, attempt.Remaining(attempt.StartedUtc.AddHours(2)));
    }

    [Fact]
    public void Result_content_splits_into_sections_reviewed_questions_and_notes()
    {
        static string Block(string yours, string? key) =>
            $"<div class=\"question\"><p><b>Question:</b> Q</p><p><b>Your Answer:</b> {AnswerFormatting.ToResultHtml(yours)}</p>"
            + (key is null ? "" : $"<p><b>Correct Answer:</b> {key}</p><p><b>Suggested Mark:</b> 1/1</p>") + "</div>";
        // Two percentage sections and a plain paragraph, followed by five question blocks:
        // numeric, choice order, empty, with no key, and with a 121-character key.
        var html = "<p><b>Examination:</b> Tour</p><p><b>Overall Score:</b> 7.5 (Band)</p>"
                   + "<p><b>Reading:</b> 80%</p><p><b>Grammar:</b> 40% of marks</p><p>Well done.</p>"
                   + Block("75.4", "75|0.5") + Block("b / a", "b/a") + Block("", "x") + Block("drawing", null)
                   + Block("line one\n    indented", new string('k', 121));

        var parsed = ResultContent.Parse(html);

        Assert.Equal(["Reading", "Grammar"], parsed.Sections.Select(s => s.Name));
        Assert.Equal("Grammar", parsed.Weakest!.Name);
        // 75.4 against the key 75|0.5 is right, and "b / a" against "b/a" is right. The empty
        // answer is wrong. The blocks with no key or the long key are not marked, which is why 3
        // are marked.
        Assert.Equal([true, true, false, null, null], parsed.Questions.Select(q => q.IsCorrect));
        Assert.Equal((2, 3), (parsed.CorrectCount, parsed.MarkedCount));
        Assert.Equal("line one\n    indented", parsed.Questions[4].YourAnswer);
        Assert.Equal(["Well done."], parsed.Notes);
        // With this HTML and a score of 75, the headline is 7.5.
        Assert.Equal("7.5", ResultHeadline.For(75, html));
    }
}
