/*
 * Headless tests of Home and the pages it leads to: readiness, progress, the study plan, the drill
 * and review. They run on RunningApp against the stub Core API's store. Each test starts on the
 * welcome page, picks IELTS, reaches Home as a guest, then signs in through Home's wall and backs
 * out of the plans offer. Sittings are made directly through ExamEngine to feed streaks, readiness
 * and results. The first test builds its own service provider to fix the local time zone and count
 * time-zone posts.
 */
using Avalonia.Headless.XUnit;
using GalneZo.AppCore.Exam;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.ViewModels;
using GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Desktop;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.DatabaseModels.ProgressModels;
using GalneZo.Stubs.CoreApi;
using Microsoft.Extensions.DependencyInjection;

namespace GalneZo.Tests;

/// <summary>Home, readiness, progress, the study plan, and the daily drill and review.</summary>
public class HomeJobTests
{
    [AvaloniaFact]
    public async Task Home_shows_my_exam_and_study_and_follows_a_sitting()
    {
        var posts = new ZonePosts();
        await using var app = await RunningApp.StartAsync(services: settings =>
        {
            // The app's real registrations come first. The services added after them win when a
            // single TimeProvider or progress service is resolved.
            var services = App.ConfigureServices(new ServiceCollection(), settings);
            services.AddSingleton<TimeProvider>(new Zoned(TimeZoneInfo.FindSystemTimeZoneById("Asia/Kuala_Lumpur")));
            // The progress service is built by the container and then wrapped, so every call still
            // reaches the real implementation.
            services.AddTransient<IProgressCoreApiService>(sp => posts.Wrap(ActivatorUtilities.CreateInstance<ProgressCoreApiService>(sp)));
            return services.BuildServiceProvider();
        });
        var guest = await OnHomeAsync(app);
        // A guest sees their chosen exam but no progress until signing in.
        Assert.True(guest is { IsGuest: true, HasMyExam: true, HasProgress: false });
        await app.UntilAsync(() => app.Shows(S.SaveYourResultsAndProgress));

        var home = await SignInAsync(app, guest);
        // Right after sign-in there is no review, carry-on or recent result, because nothing has
        // been sat yet.
        Assert.True(home is { HasPlan: true, HasProgress: true, HasReadiness: true, HasDrill: true, HasReview: false, HasCarryOn: false, HasRecentResults: false });
        Assert.Equal(7, home.Week.Count);
        Assert.Equal(["Welcome to the daily drill", "IELTS mock week", "More papers on a plan"], home.Messages.Select(m => m.Title));
        // After the first message is dismissed, the new first one is the IELTS mock week, which
        // opens the IELTS body page.
        await home.DismissMessageCommand.ExecuteAsync(home.Messages[0]);
        await home.OpenMessageCommand.ExecuteAsync(home.Messages[0]);
        Assert.Equal("IELTS", (await app.PageAsync<ExamBodyViewModel>()).Title);

        // An unsubmitted sitting is only synced, which is what makes Home offer to carry it on.
        await SitAsync(app, submit: false);
        await app.Nav.SelectSectionAsync("home");
        home = await app.PageAsync<HomeViewModel>();
        Assert.Equal(2, home.Messages.Count);
        Assert.Equal("Carry on with IELTS Reading Focus", home.CarryOnTitle);
        await home.OpenCarryOnCommand.ExecuteAsync(null);
        Assert.Equal(102L, (await app.PageAsync<PaperViewModel>()).Paper?.Id);

        // Submitting removes the carry-on offer and starts a 1-day streak, a prediction, a due
        // review and a recent result.
        await SitAsync(app);
        await app.Nav.GoBackAsync();
        home = await app.PageAsync<HomeViewModel>();
        Assert.False(home.HasCarryOn);
        Assert.Equal("1-day streak", home.StreakTitle);
        Assert.StartsWith("Predicted Band", home.ReadinessText);
        Assert.True(home.HasReviewDue);
        Assert.Equal("IELTS Reading Focus", home.RecentResults.Single().ExamName);
        // The zone went once, and the server gives it back as sent, so later visits don't send it.
        Assert.Equal(1, posts.Count);
        Assert.Equal("Asia/Kuala_Lumpur", app.Server.Store.ProgressOf(1).TimeZone);
    }

    [AvaloniaFact]
    public async Task Readiness_page_predicts_my_exam_and_leads_to_a_paper_or_the_drill()
    {
        await using var app = await RunningApp.StartAsync();
        var home = await SignInAsync(app, await OnHomeAsync(app));
        await home.OpenReadinessCommand.ExecuteAsync(null);
        var readiness = await app.PageAsync<ReadinessViewModel>();
        // Before any sitting there is no prediction, yet the notice that readiness isn't shown for
        // this exam stays hidden.
        Assert.True(readiness.HasNoPrediction);
        Assert.False(app.Shows(S.ReadinessIsntShownForThisExam));
        await readiness.FindPaperCommand.ExecuteAsync(null);
        Assert.Equal("IELTS", (await app.PageAsync<ExamBodyViewModel>()).Title);

        await SitAsync(app);
        await app.Nav.GoBackAsync();
        readiness = await app.PageAsync<ReadinessViewModel>();
        Assert.True(readiness is { HasPrediction: true, ShowDrill: true });
        // The single sitting gives Band 3.0, and the confidence text asks for another mock.
        Assert.Equal("Band 3.0", readiness.Headline);
        Assert.Equal("Based on 1 mock - take another to firm this up", readiness.ConfidenceText);
        await readiness.DrillCommand.ExecuteAsync(null);
        Assert.True((await app.PageAsync<ExamScreenViewModel>()).IsDrill);
    }

    [AvaloniaFact]
    public async Task Progress_page_saves_the_weekly_goal_shares_the_streak_and_opens_the_leaderboard()
    {
        await using var app = await RunningApp.StartAsync();
        var home = await SignInAsync(app, await OnHomeAsync(app));
        var store = app.Server.Store;
        // A study day for yesterday, added straight into the server's store, together with today's
        // sitting makes a 2-day streak.
        store.StudyDays.Add(new StudyDay { Id = store.NextId(), UserId = 1, Day = Study.Today(store, 1).AddDays(-1) });
        await SitAsync(app);
        await home.OpenProgressCommand.ExecuteAsync(null);
        var progress = await app.PageAsync<ProgressViewModel>();
        Assert.Equal("2-day streak", progress.StreakTitle);
        Assert.True(progress.Week.Count == 7 && progress.Week.Single(d => d.IsToday).Studied);

        // Each goal step is saved at once: More gives 4, and two Less give 2.
        await progress.MoreCommand.ExecuteAsync(null);
        Assert.Equal(4, store.ProgressOf(1).WeeklyGoal);
        await progress.LessCommand.ExecuteAsync(null);
        await progress.LessCommand.ExecuteAsync(null);
        Assert.Equal((2, "2 days a week"), (store.ProgressOf(1).WeeklyGoal, progress.GoalText));

        await progress.ShareCommand.ExecuteAsync(null);
        // Sharing puts the same text as ShareTexts.Streak(2) on the window's clipboard.
        Assert.Equal(ShareTexts.Streak(2), await Avalonia.Input.Platform.ClipboardExtensions.TryGetTextAsync(app.Window.Clipboard!));
        await progress.OpenLeaderboardCommand.ExecuteAsync(null);
        await app.PageAsync<LeaderboardViewModel>();
    }

    [AvaloniaFact]
    public async Task Study_plan_sets_and_clears_the_target_opens_its_items_and_saves_the_real_exam()
    {
        await using var app = await RunningApp.StartAsync();
        var home = await SignInAsync(app, await OnHomeAsync(app));
        await home.OpenPlanCommand.ExecuteAsync(null);
        var plan = await app.PageAsync<StudyPlanViewModel>();
        // Reads the plan state for user 1 and body 1. Single fails if there is none or more than
        // one.
        PlanState State() => app.Server.Store.PlanStates.Single(s => s is { UserId: 1, BodyId: 1 });

        plan.SelectedTarget = plan.ScoreOptions.Single(o => o.Label == "Band 7.0");
        // The target is saved in the background, so the test waits until the plan is no longer
        // busy. Band 7.0 is stored as 70.
        await app.UntilAsync(() => plan is { HasTarget: true, IsBusy: false });
        Assert.Equal(70, State().Target);
        await plan.ClearTargetCommand.ExecuteAsync(null);
        Assert.True(State().Target is null && !plan.HasTarget);

        foreach (var (key, page) in new[] { ("drill", typeof(ExamScreenViewModel)), ("review", typeof(ExamScreenViewModel)),
                     ("paper", typeof(ExamBodyViewModel)), ("readiness", typeof(ReadinessViewModel)) })
        {
            await plan.OpenItemCommand.ExecuteAsync(plan.Items.Single(i => i.Key == key));
            await app.UntilAsync(() => app.Page?.GetType() == page);
            await app.Nav.GoBackAsync();
            // Going back gives a plan view model that may be a new instance, so it is read again
            // before the next item.
            plan = await app.PageAsync<StudyPlanViewModel>();
        }

        plan.OpenOutcomeCommand.Execute(null);
        plan.SelectedRealScore = plan.ScoreOptions.Single(o => o.Label == "Band 6.5");
        await plan.SaveOutcomeCommand.ExecuteAsync(null);
        // Band 6.5 is stored as 65.
        Assert.True(State() is { TookRealExam: true, RealScore: 65 });
        Assert.True(plan is { HasOutcome: true, IsOutcomeFormOpen: false });
    }

    [AvaloniaFact]
    public async Task Drill_and_review_open_from_home_and_move_its_counts()
    {
        await using var app = await RunningApp.StartAsync();
        var home = await SignInAsync(app, await OnHomeAsync(app));
        Assert.Equal("Start", home.DrillButtonText);

        await home.OpenDrillCommand.ExecuteAsync(null);
        await MissOneAsync(app, true);
        home = await app.PageAsync<HomeViewModel>();
        // One drill answered out of eight, and the wrong answer is queued for review today.
        Assert.Equal(("1 of 8 done", "Carry on"), (home.DrillText, home.DrillButtonText));
        Assert.Equal("1 question to review today", home.ReviewText);

        await home.OpenReviewCommand.ExecuteAsync(null);
        await MissOneAsync(app, false);
        home = await app.PageAsync<HomeViewModel>();
        // After the review is done, a review still exists but nothing is due until the next date.
        Assert.True(home is { HasReview: true, HasReviewDue: false });
        Assert.StartsWith("Next review", home.ReviewText);
    }

    /// <summary>Answers the first typed question wrong in the exam screen, checks it, and finishes.</summary>
    private static async Task MissOneAsync(RunningApp app, bool drill)
    {
        var screen = await app.PageAsync<ExamScreenViewModel>();
        Assert.Equal((drill, !drill), (screen.IsDrill, screen.IsReview));
        // Steps forward to the first short-text question, failing if it takes more than eight Next
        // steps.
        for (var i = 0; !screen.IsShortText; i++)
        {
            Assert.True(i < 8);
            await screen.NextCommand.ExecuteAsync(null);
        }
        // 999 is taken to be wrong, which the FeedbackIsWrong check confirms.
        screen.AnswerText = "999";
        await app.UntilAsync(() => screen.CanCheck);
        await screen.CheckCommand.ExecuteAsync(null);
        Assert.True(screen.FeedbackIsWrong);

        // The submit prompt is answered, and Done returns to Home.
        await app.AnswerAsync(screen.SubmitCommand.ExecuteAsync(null));
        Assert.True(screen.IsDone);
        await screen.DoneCommand.ExecuteAsync(null);
    }

    /// <summary>From the start: IELTS picked on welcome, then Home as a guest.</summary>
    private static async Task<HomeViewModel> OnHomeAsync(RunningApp app)
    {
        var welcome = await app.PageAsync<WelcomeViewModel>();
        welcome.PickCommand.Execute(welcome.Choices.Single(c => c.Label == "IELTS"));
        await welcome.ContinueCommand.ExecuteAsync(null);
        return await app.PageAsync<HomeViewModel>();
    }

    /// <summary>Signs Ada in with email and password through Home's sign-in wall, past the welcome offer.</summary>
    private static async Task<HomeViewModel> SignInAsync(RunningApp app, HomeViewModel guest)
    {
        await guest.SignInCommand.ExecuteAsync(null);
        // Signing in on the wall leads to the plans offer. Going back from it returns to Home.
        await app.SignInOnWallAsync();
        await app.PageAsync<PlansViewModel>();
        await app.Nav.GoBackAsync();
        return await app.PageAsync<HomeViewModel>();
    }

    /// <summary>
    /// Sits IELTS Reading Focus through the app's ExamEngine, as the exam screen does: two answers
    /// right and the rest left, then submitted and marked, or only sent to the server.
    /// </summary>
    private static async Task SitAsync(RunningApp app, bool submit = true)
    {
        var engine = app.Get<ExamEngine>();
        // Paper 102 with its name and body. Questions 1101 and 1102 get the right answers and the
        // rest stay blank.
        var attempt = (await engine.StartOrResumeAsync(102, "IELTS Reading Focus", "IELTS", TimeSpan.FromMinutes(20)))!;
        await engine.SetAnswerAsync(attempt, 1101, "the main idea");
        await engine.SetAnswerAsync(attempt, 1102, "False");
        if (submit)
            Assert.Equal(SubmitOutcome.Marked, (await engine.SubmitAsync(attempt)).Outcome);
        else
            await engine.SyncAsync(attempt);
    }

    /// <summary>
    /// A TimeProvider whose local zone is fixed to the given one. Its other members keep their base
    /// behaviour.
    /// </summary>
    private sealed class Zoned(TimeZoneInfo zone) : TimeProvider
    {
        public override TimeZoneInfo LocalTimeZone => zone;
    }

    /// <summary>Counts the time zones Home posts, passing every call on to the app's own service.</summary>
    private sealed class ZonePosts
    {
        /// <summary>
        /// Raised only by the wrapper's SetTimeZone.
        /// </summary>
        public int Count;

        public IProgressCoreApiService Wrap(IProgressCoreApiService inner) => new Counting(inner, this);

        private sealed class Counting(IProgressCoreApiService inner, ZonePosts posts) : IProgressCoreApiService
        {
            public Task<BaseResponseDto<ProgressModel>?> Get() => inner.Get();
            public Task<BaseResponseDto<ProgressModel>?> SetWeeklyGoal(int daysPerWeek) => inner.SetWeeklyGoal(daysPerWeek);
            /// <summary>
            /// Only time-zone posts are counted. The other calls pass straight through.
            /// </summary>
            public Task<BaseResponseDto<ProgressModel>?> SetTimeZone(string timeZone)
            {
                posts.Count++;
                return inner.SetTimeZone(timeZone);
            }
        }
    }
}
