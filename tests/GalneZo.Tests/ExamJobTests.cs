/*
 * Headless tests that drive the exam screen's view model through its commands against RunningApp's
 * stub server, then check both the view model and the server's store. Helpers sign in, open a
 * paper page and start it in timed or practice mode, or submit a sitting straight through
 * ExamEngine. The long test walks paper 101 screen by screen, so its steps follow that paper's
 * question order. Other tests cover checking in practice, the map and flags, resuming a sitting
 * locally and from the server, reports, a refused submit, and the Results tab signed in and out.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using GalneZo.AppCore.Exam;
using GalneZo.AppCore.Services;
using GalneZo.AppCore.ViewModels;
using GalneZo.Desktop.Controls;
using GalneZo.Desktop.Services;

namespace GalneZo.Tests;

/// <summary>Sitting a paper on the exam screen, its result, and the Results tab.</summary>
public class ExamJobTests
{
    /// <summary>
    /// Every test here starts signed in. A failed sign-in fails the test before any exam step runs.
    /// </summary>
    private static async Task<RunningApp> SignedInAsync()
    {
        var app = await RunningApp.StartAsync();
        Assert.True((await app.SignInAsync()).Succeeded);
        return app;
    }

    /// <summary>Opens the paper page and starts the paper from it, as its buttons do.</summary>
    private static async Task<ExamScreenViewModel> OpenAsync(RunningApp app, long paperId, bool practice = false)
    {
        // The examinationId parameter carries the paper id to the paper page.
        await app.Nav.GoToAsync("paper", new Dictionary<string, object?> { ["examinationId"] = paperId });
        var paper = await app.PageAsync<PaperViewModel>();
        await (practice ? paper.PractiseCommand : paper.StartCommand).ExecuteAsync(null);
        var exam = await app.PageAsync<ExamScreenViewModel>();
        // The helper waits for IsRunning before returning the screen, so callers never act on a
        // paper that has not started yet.
        await app.UntilAsync(() => exam.IsRunning);
        return exam;
    }

    /// <summary>A sitting submitted through the engine, as the exam screen does; returns its session.</summary>
    private static async Task<long> SitAsync(RunningApp app, long paperId, long questionId, string answer)
    {
        var engine = app.Get<ExamEngine>();
        // The name and body are empty and the duration is twenty minutes. A null attempt makes the
        // ! dereferences below throw.
        var attempt = await engine.StartOrResumeAsync(paperId, "", "", TimeSpan.FromMinutes(20));
        await engine.SetAnswerAsync(attempt!, questionId, answer);
        // Only a Marked outcome passes. Anything else fails the calling test.
        Assert.Equal(SubmitOutcome.Marked, (await engine.SubmitAsync(attempt!)).Outcome);
        return attempt!.SessionId;
    }

    /// <summary>
    /// Single fails if the text matches no choice or more than one.
    /// </summary>
    private static ChoiceItem Choice(ExamScreenViewModel exam, string text) => exam.Choices.Single(c => c.Text == text);

    [AvaloniaFact]
    public async Task A_full_sitting_of_paper_101_answers_every_kind_and_opens_its_marked_result()
    {
        await using var app = await SignedInAsync();
        var exam = await OpenAsync(app, 101);
        // The timer reading "29:" shows the sitting began with about thirty minutes left.
        await app.UntilAsync(() => exam.TimerText.StartsWith("29:"));
        async Task Next() => await exam.NextCommand.ExecuteAsync(null);

        // Two screens are passed before the first answer. The 17 in the progress text counts only
        // answerable questions, so these two are not part of it.
        await Next(); await Next();
        await exam.PickCommand.ExecuteAsync(Choice(exam, "In colonies")); await Next();
        await exam.PickCommand.ExecuteAsync(Choice(exam, "True")); await Next();
        await exam.PickCommand.ExecuteAsync(Choice(exam, "Ant"));
        await exam.PickCommand.ExecuteAsync(Choice(exam, "Bee")); await Next();
        // This numeric question shows a unit. The later typed question does not.
        Assert.True(exam.IsNumeric && exam.HasNumericUnit);
        exam.AnswerText = "75"; await Next();
        OrderRow Row(string text) => exam.OrderRows.Single(r => r.Text == text);
        // Each MoveUp shifts a row one place. Egg moves twice and Pupa once.
        await exam.MoveUpCommand.ExecuteAsync(Row("Egg"));
        await exam.MoveUpCommand.ExecuteAsync(Row("Egg"));
        await exam.MoveUpCommand.ExecuteAsync(Row("Pupa")); await Next();
        // PickRows answer by index into each row's options.
        exam.PickRows[0].SelectedIndex = 0;
        exam.PickRows[1].SelectedIndex = 1; await Next();
        // Each area is a button over its whole region of the picture.
        HotspotPicture? picture = null;
        // The wait polls until a visible, laid-out picture exists, and the assignment inside the
        // lambda keeps it for the steps below.
        await app.UntilAsync(() => (picture = app.Window.GetVisualDescendants().OfType<HotspotPicture>()
            .SingleOrDefault(p => p.IsEffectivelyVisible && p.Bounds.Width > 0)) is not null);
        var wings = picture!.Children.OfType<Button>().Single(b => b.Tag == exam.HotspotItems[1]);
        // The button for the second area spans 30% of the picture's width, checked to one decimal
        // place.
        Assert.Equal(picture.Bounds.Width * 0.3, wings.Bounds.Width, 1);
        app.Click(wings);
        // The second Next passes a screen with nothing to answer. The next answer, "childs", is
        // review item 7.
        await app.UntilAsync(() => exam.HotspotItems[1].IsSelected); await Next(); await Next();
        Assert.False(exam.HasNumericUnit);
        exam.AnswerText = "childs"; await Next();
        // The essay as ExamScreenView reads it back from the Quill page: "version|base64 of the editor's HTML".
        var state = "2|" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("<p>The letter was written by Ada</p>"));
        Assert.True(AnswerEditor.TryReadState(state, out _, out var essay));
        exam.SetEditorAnswer(essay); await Next();
        exam.PickRows[0].SelectedIndex = 2;
        exam.PickRows[1].SelectedIndex = 0;
        exam.PickRows[2].SelectedIndex = 0; await Next();
        exam.ClozeBlanks[0].Value = "collect";
        exam.ClozeBlanks[1].Value = "turn"; await Next();
        exam.AnswerText = "len(s.split())"; await Next();
        // The sketch is one stroke of two points, given with its encoded image.
        await exam.SaveSketchCommand.ExecuteAsync(new SketchCapture([[new(1, 1), new(9, 9)]], "iVBORw0KGgo=")); await Next();
        // No recogniser on the desktop: the typed box stands in, and saying the question aloud does nothing.
        Assert.True(exam.IsTypedSpokenAnswer && !exam.CanStartListening);
        exam.RecognizedText = "honey"; await Next();
        // This question is left unanswered after trying to play it aloud. It becomes the one
        // unanswered question in the submit prompt and review item 14.
        await exam.PlayQuestionCommand.ExecuteAsync(null);
        Assert.Null(exam.ErrorMessage); await Next();
        // The table is shown in the web view, and the recording comes from the server.
        Assert.True(exam.IsRichHtml && !exam.IsQuestionTextVisible);
        await exam.PickCommand.ExecuteAsync(Choice(exam, "June")); await Next();
        // The media address is built from the server's BaseUrl, so it follows whatever address the
        // test server runs on.
        Assert.Equal(app.Server.BaseUrl + "/media/listening.ogg", exam.MediaUrl);
        await exam.PickCommand.ExecuteAsync(Choice(exam, "Nectar"));
        Assert.Equal("16 of 17 answered", exam.ProgressText);

        Assert.Equal("1 question is not answered. You can still go back. Submit anyway?",
            await app.AnswerAsync(exam.SubmitCommand.ExecuteAsync(null)));
        Assert.True(exam.IsDone && exam.HasScore);
        // Once the sitting is marked, the server's session for user 1 has an end time and the
        // engine holds no local attempt for paper 101.
        Assert.NotNull(app.Server.Store.Sessions.Single(s => s.UserId == 1).EndedUtc);
        Assert.Null(app.Get<ExamEngine>().Load(101));

        await exam.SeeResultCommand.ExecuteAsync(null);
        var result = await app.PageAsync<ResultViewModel>();
        Assert.Equal(exam.ResultHeadline, result.Headline);
        // Sixteen are marked, not 17, because the sketch is left for a teacher.
        Assert.Equal("12 of 16 right", result.CorrectText);
        var childs = result.Questions[7];
        Assert.Equal(("childs", "children", false), (childs.YourAnswer, childs.CorrectAnswer, childs.IsCorrect));
        // The server stores the essay in the form AnswerEditor.FromEditor makes from the editor
        // HTML.
        Assert.Equal(AnswerEditor.FromEditor(essay), app.Server.Store.Sessions.Single(s => s.UserId == 1).Answers[1012].Text);
        // Short of the key's full stop: wrong in the review, and so in the server's mark and score.
        var essay9 = result.Questions[8];
        // SuggestedMark is text written as mark/out of.
        Assert.Equal(("The letter was written by Ada", false, "0/1"), (essay9.YourAnswer, essay9.IsCorrect, essay9.SuggestedMark));
        // Item 12 is the sketch, so its correctness is null. Item 14 is the unanswered question,
        // which counts as wrong.
        Assert.Null(result.Questions[12].IsCorrect);
        Assert.Equal(false, result.Questions[14].IsCorrect);
        // Green tiles for the right ones, red for the wrong ones, and the teacher-marked sketch neither.
        int Tiles(string style) => app.Window.GetVisualDescendants().OfType<Border>().Count(b => b.Classes.Contains(style));
        // The wait lets the tiles render. Twelve correct and four wrong make the 16 marked, and
        // the sketch takes neither class.
        await app.UntilAsync(() => Tiles("T1IsCorrect") == 12);
        Assert.Equal(4, Tiles("T2IsCorrectNot"));
    }

    [AvaloniaFact]
    public async Task Practice_has_no_timer_and_a_checked_answer_shows_the_right_one_and_stays()
    {
        await using var app = await SignedInAsync();
        var exam = await OpenAsync(app, 102, practice: true);
        // Practice runs untimed, and the mode text says answers are shown as you go.
        Assert.False(exam.IsTimed);
        Assert.Equal("Practice · answers shown as you go", exam.ModeText);

        await exam.PickCommand.ExecuteAsync(Choice(exam, "every detail"));
        await exam.CheckCommand.ExecuteAsync(null);

        // The feedback gives the right answer and its explanation after a wrong check.
        Assert.Equal(("Not quite", "the main idea", "Skimming is for gist."), (exam.FeedbackTitle, exam.FeedbackAnswer, exam.FeedbackExplanation));
        // Once an answer is checked, picking another leaves the first selection in place and turns
        // checking off.
        await exam.PickCommand.ExecuteAsync(Choice(exam, "the main idea"));
        Assert.True(Choice(exam, "every detail").IsSelected);
        Assert.False(exam.CanCheck);
    }

    [AvaloniaFact]
    public async Task A_checked_essay_in_practice_reloads_its_editor_read_only()
    {
        await using var app = await SignedInAsync();
        var exam = await OpenAsync(app, 101, practice: true);
        exam.OpenMapCommand.Execute(null);
        // The map's ninth cell is the essay, which this jumps to directly.
        await exam.GoToCommand.ExecuteAsync(exam.MapCells[8]);
        exam.SetEditorAnswer("<p>The letter was written by Ada.</p>");
        Assert.True(exam.IsRichText && !exam.IsEditorReadOnly && exam.CanCheck);
        // EditorPage is kept here so the test can show that checking loads the editor again as a
        // newer page.
        var page = exam.EditorPage;

        await exam.CheckCommand.ExecuteAsync(null);

        Assert.True(exam.IsEditorReadOnly && exam.EditorPage > page);
        // The editor HTML built after the check configures Quill as read-only.
        Assert.Contains("readOnly: true", exam.EditorHtml(dark: false));
    }

    [AvaloniaFact]
    public async Task Flag_map_jump_back_then_leave_and_come_back_where_it_was_left()
    {
        await using var app = await SignedInAsync();
        var exam = await OpenAsync(app, 101);
        await exam.NextCommand.ExecuteAsync(null);
        await exam.NextCommand.ExecuteAsync(null);
        await exam.PickCommand.ExecuteAsync(Choice(exam, "Alone"));
        await exam.ToggleFlagCommand.ExecuteAsync(null);
        exam.OpenMapCommand.Execute(null);
        // Seventeen cells in all: one answered, one flagged, and the other 16 not answered.
        Assert.Equal("1 answered · 1 flagged · 16 not answered", exam.MapSummary);
        Assert.True(exam.MapCells[0].IsFlagged);

        // Jumping to cell 4 and then going Back lands on question 4 and closes the map.
        await exam.GoToCommand.ExecuteAsync(exam.MapCells[4]);
        await exam.BackCommand.ExecuteAsync(null);
        Assert.Equal(("Question 4 of 17", false), (exam.SectionText, exam.IsMapOpen));
        // Leaving raises a prompt, which AnswerAsync answers, and the app returns to the paper
        // page.
        await app.AnswerAsync(exam.LeaveCommand.ExecuteAsync(null));
        await app.PageAsync<PaperViewModel>();

        // Reopening gives a new screen instance. It still resumes at the question and flags left
        // behind.
        var again = await OpenAsync(app, 101);
        Assert.NotSame(exam, again);
        Assert.Equal(("Question 4 of 17", "Picked up where you left off"), (again.SectionText, again.SaveText));
        Assert.True(again.MapCells[0].IsFlagged);
    }

    [AvaloniaFact]
    public async Task A_sitting_left_on_another_computer_is_resumed_from_the_server()
    {
        await using var app = await SignedInAsync();
        var exam = await OpenAsync(app, 101);
        await exam.NextCommand.ExecuteAsync(null);
        await exam.NextCommand.ExecuteAsync(null);
        await exam.PickCommand.ExecuteAsync(Choice(exam, "In colonies"));
        await app.AnswerAsync(exam.LeaveCommand.ExecuteAsync(null));
        // ForgetAsync drops the local copy, so reopening has to take the answers and position from
        // the server.
        await app.Get<ExamEngine>().ForgetAsync(101);

        var again = await OpenAsync(app, 101);
        Assert.Equal(("Question 2 of 17", "1 of 17 answered"), (again.SectionText, again.ProgressText));
        // A single session for the user shows the reopen resumed the old sitting rather than
        // starting a new one.
        Assert.Single(app.Server.Store.Sessions, s => s.UserId == 1);
    }

    [AvaloniaFact]
    public async Task A_question_is_reported_with_a_reason()
    {
        await using var app = await SignedInAsync();
        var exam = await OpenAsync(app, 102);
        exam.OpenReportCommand.Execute(null);
        exam.PickReasonCommand.Execute(exam.ReportReasons.Single(r => r.Code == "Unclear"));
        // The comment is padded on both sides. The stored report holds it trimmed.
        exam.ReportComment = "  Two answers fit.  ";
        await exam.SendReportCommand.ExecuteAsync(null);

        Assert.Equal(("Thanks - we'll check this question.", false), (exam.ReportMessage, exam.IsReportOpen));
        var report = app.Server.Store.Reports.Single();
        // 1101 is the question shown first on paper 102.
        Assert.Equal((1101L, "Unclear", "Two answers fit."), (report.QuestionId, report.Reason, report.Comment));
    }

    [AvaloniaFact]
    public async Task A_submit_the_server_refuses_keeps_the_paper_running_with_its_answers()
    {
        await using var app = await SignedInAsync();
        var exam = await OpenAsync(app, 102);
        await exam.PickCommand.ExecuteAsync(Choice(exam, "the main idea"));
        // Ending the server's session by hand makes the submit that follows fail.
        app.Server.Store.Sessions.Single(s => s.UserId == 1).EndedUtc = DateTime.UtcNow;

        await app.AnswerAsync(exam.SubmitCommand.ExecuteAsync(null));

        Assert.True(exam.IsRunning && !exam.IsMarking && !exam.IsDone);
        Assert.StartsWith("We couldn't submit just now.", exam.ErrorMessage);
        // After the failure the local attempt still holds the one answer, so nothing typed is
        // lost.
        Assert.Equal(1, app.Get<ExamEngine>().Load(102)!.AnsweredCount);
    }

    [AvaloniaFact]
    public async Task Results_tab_lists_newest_first_and_refreshes_and_the_result_page_leads_on()
    {
        await using var app = await SignedInAsync();
        await SitAsync(app, 102, 1101, "the main idea");
        await app.Nav.GoToTabAsync("results");
        var results = await app.PageAsync<ResultsViewModel>();
        Assert.Single(results.Items);

        await SitAsync(app, 101, 1003, "In colonies");
        await results.RefreshCommand.ExecuteAsync(null);
        // The newest result is listed first after a refresh.
        Assert.Equal(["IELTS Start Here - Question Types Tour", "IELTS Reading Focus"], results.Items.Select(i => i.ExamName));
        await results.OpenCommand.ExecuteAsync(results.Items[0]);
        var result = await app.PageAsync<ResultViewModel>();
        await app.UntilAsync(() => result.HasNextPaper);
        Assert.Equal(("IELTS Reading Focus", true), (result.NextPaperName, result.HasUpgradePaper));

        // Sharing is started now and awaited only at the end. The toast is checked while it runs,
        // and the page moves on before the task finishes.
        var sharing = result.ShareCommand.ExecuteAsync(null);
        await app.UntilAsync(() => app.Get<Dialogs>().Toast == "Copied - paste it anywhere to share.");
        await result.OpenUpgradePaperCommand.ExecuteAsync(null);
        // The upgrade paper opens on a page whose plan is locked.
        Assert.True((await app.PageAsync<PaperViewModel>()).PlanIsLocked);
        await result.FindPaperCommand.ExecuteAsync(null);
        await app.PageAsync<ExamsViewModel>();
        await sharing;

        // With every other SPM paper locked, the next paper is the upgrade, and it opens.
        await SitAsync(app, 301, 3001, "walks");
        await results.RefreshCommand.ExecuteAsync(null);
        await results.OpenCommand.ExecuteAsync(results.Items[0]);
        var spm = await app.PageAsync<ResultViewModel>();
        await app.UntilAsync(() => spm.HasNextPaper);
        Assert.Equal("SPM Mathematics Paper 2", spm.NextPaperName);
        await spm.OpenNextPaperCommand.ExecuteAsync(null);
        var paper = await app.PageAsync<PaperViewModel>();
        await app.UntilAsync(() => paper.HasPaper);
        Assert.Equal("SPM Mathematics Paper 2", paper.Paper!.Name);
    }

    [AvaloniaFact]
    public async Task Results_tab_asks_once_signed_out_to_sign_in()
    {
        await using var app = await SignedInAsync();
        await app.Nav.GoToTabAsync("results");
        var results = await app.PageAsync<ResultsViewModel>();
        Assert.Equal("0 papers finished", results.Summary);

        await app.Get<SessionService>().SignOutAsync();
        await app.Nav.GoToTabAsync("home");
        await app.Nav.GoToTabAsync("results");
        // Going back to the tab after signing out reloads it as a guest with an empty summary.
        await app.UntilAsync(() => results.IsGuest && results.Summary == "");
        await results.SignInCommand.ExecuteAsync(null);
        Assert.IsType<SignInViewModel>(app.Page);
    }
}
