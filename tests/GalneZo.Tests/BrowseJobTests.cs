/*
 * Drives the app's view models through browsing: the exams tab with its category filter and its
 * recovery from a failed load, an exam body's page with its sign-in, plan chips and choice as my
 * exam, and a paper's page with its sign-in and plan gates. Each test starts a RunningApp. Some
 * first start a CoreApiServer, so they can change its Store's feature switches or stop it before
 * the app starts. Assertions read view model state and, where the app writes back, the server's
 * Store. Where a change lands after a command returns, the test waits with UntilAsync instead of
 * asserting at once.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Services;
using GalneZo.AppCore.ViewModels;
using GalneZo.Domain.Models.DatabaseModels.FeatureModels;
using GalneZo.Stubs.CoreApi;

namespace GalneZo.Tests;

/// <summary>The exams tab, an exam body's page and a paper's page, against the stand-in.</summary>
public class BrowseJobTests
{
    [AvaloniaFact]
    public async Task The_exams_tab_filters_bodies_by_category_and_opens_one()
    {
        // The app starts on the welcome page, and BrowseCommand leads from there to the exams tab.
        await using var app = await RunningApp.StartAsync();
        (await app.PageAsync<WelcomeViewModel>()).BrowseCommand.Execute(null);
        var exams = await app.PageAsync<ExamsViewModel>();
        Assert.Contains(exams.Bodies, b => b.Name == "SPM");

        exams.PickCategoryCommand.Execute(exams.Categories.Single(c => c.Label == "Language tests"));
        // Assert.Equal compares sequences, so the order of the filtered bodies is tested as well
        // as which ones there are.
        Assert.Equal(["IELTS", "MUET", "TOEFL"], exams.Bodies.Select(b => b.Name));

        // Index 0 of the filtered list is IELTS, by the assertion above.
        await exams.OpenCommand.ExecuteAsync(exams.Bodies[0]);
        Assert.Equal("IELTS", (await app.PageAsync<ExamBodyViewModel>()).Title);
    }

    [AvaloniaFact]
    public async Task Try_again_loads_the_exams_once_the_server_is_back_and_a_failed_refresh_keeps_them()
    {
        // The server is stopped before the app starts, so the app's first load of the exams finds
        // nothing listening at its address.
        var server = await CoreApiServer.StartAsync();
        await server.StopAsync();
        await using var app = await RunningApp.StartAsync(server);
        await app.Nav.GoToTabAsync("exams");
        var exams = await app.PageAsync<ExamsViewModel>();
        Assert.True(exams.HasError);
        Assert.Empty(exams.Bodies);

        // A new server on the same BaseUrl brings the address back. The await using stops it again
        // at the end of the block, so the refresh below meets a missing server.
        await using (await CoreApiServer.StartAsync(server.BaseUrl))
        {
            // The layout is updated first so IsEffectivelyVisible is current. Single fails unless
            // exactly one visible Try again button exists.
            app.Window.UpdateLayout();
            app.Click(app.Window.GetVisualDescendants().OfType<Button>().Single(b => b.Content as string == S.TryAgain && b.IsEffectivelyVisible));
            await app.UntilAsync(() => exams.Bodies.Count == 12 && !exams.HasError);
        }

        // This refresh fails, because the server is gone again, and the 12 bodies loaded before
        // must stay.
        await exams.RefreshCommand.ExecuteAsync(null);
        Assert.Equal(12, exams.Bodies.Count);
    }

    [AvaloniaFact]
    public async Task The_exam_body_asks_a_guest_to_sign_in_then_shows_its_papers_and_becomes_my_exam()
    {
        // With the welcome paywall off, home is what the Home tab shows.
        var server = await CoreApiServer.StartAsync();
        server.Store.Features.Add(new FeatureSwitch { Key = "paywall-welcome", IsOn = false });
        await using var app = await RunningApp.StartAsync(server);
        // The deep link opens body 1 while nobody is signed in, so the page shows its sign-in
        // prompt and no papers.
        await app.Get<DeepLinkRouter>().OpenAsync(new Uri("welmeren://examinationbody?id=1"));
        await app.UntilAsync(() => app.Page is ExamBodyViewModel { NeedsSignIn: true, IsBusy: false });
        var body = (ExamBodyViewModel)app.Page!;
        Assert.Empty(body.Papers);

        await body.SignInCommand.ExecuteAsync(null);
        await app.SignInOnWallAsync();
        // app.Page == body checks that signing in returns to the same page instance rather than a
        // new one.
        await app.UntilAsync(() => app.Page == body && body.Papers.Count == 4 && !body.IsBusy);
        Assert.False(body.NeedsSignIn);
        Assert.Equal(["All", "Free", "Standard", "Pro"], body.PlanChips.Select(c => c.Label));
        // Every paper's lock follows its plan for this account: free papers are open and the rest
        // are locked.
        Assert.All(body.Papers, p => Assert.Equal(!p.IsFree, p.IsLocked));
        Assert.Equal(101, body.Starter?.Id);
        Assert.Equal("Scored in bands 0–9", body.ScaleText);

        body.PickPlanCommand.Execute(body.PlanChips.Single(c => c.Label == "Standard"));
        Assert.Equal([103L], body.Papers.Select(p => p.Id));

        await body.ChooseAsMyExamCommand.ExecuteAsync(null);
        Assert.True(body.IsMyExam);
        Assert.Equal(1, app.Server.Store.Accounts.Single(a => a.Email == "ada@example.com").PreparingFor);

        await body.OpenLeaderboardCommand.ExecuteAsync(null);
        await app.UntilAsync(() => app.Nav.Current?.DataContext is LeaderboardViewModel);
        await app.Nav.GoToTabAsync("home");
        await app.UntilAsync(() => app.Page is HomeViewModel { MyExam.Name: "IELTS" });
    }

    [AvaloniaFact]
    public async Task On_the_paper_page_starting_signed_out_asks_to_sign_in_comes_back_and_opens_the_exam()
    {
        await using var app = await RunningApp.StartAsync();
        var paper = await app.PaperAsync(101);
        Assert.Equal(("17 questions", "30 min", "Free for everyone"), (paper.QuestionsText, paper.TimeText, paper.PlanNote));
        Assert.False(paper.CanPractise);

        await paper.StartCommand.ExecuteAsync(null);
        await app.SignInOnWallAsync();
        // Signing in from Start returns to the same paper page, which can now practise and
        // relabels its Start button.
        await app.UntilAsync(() => app.Page == paper && paper.CanPractise);
        Assert.Equal("Start paper", paper.StartText);

        await paper.PractiseCommand.ExecuteAsync(null);
        await app.UntilAsync(() => app.Page is ExamScreenViewModel);
    }

    [AvaloniaFact]
    public async Task The_plan_gate_refuses_a_paid_paper_to_a_free_account_and_offers_the_plans()
    {
        await using var app = await RunningApp.StartAsync();
        await app.Nav.ShowModalAsync("signin");
        await app.SignInOnWallAsync();
        var paper = await app.PaperAsync(103);
        Assert.True(paper.PlanIsLocked);

        // The first press only shows the lock message and relabels the button. No session for
        // paper 103 reaches the server. The second press opens the plans.
        await paper.StartCommand.ExecuteAsync(null);
        Assert.Contains("Standard plan", paper.LockedMessage);
        Assert.Equal("See the Standard plan", paper.StartText);
        Assert.DoesNotContain(app.Server.Store.Sessions, s => s.ExaminationId == 103);

        await paper.StartCommand.ExecuteAsync(null);
        await app.UntilAsync(() => app.Page is PlansViewModel);
    }

    [AvaloniaFact]
    public async Task Switches_turned_off_on_the_server_hide_the_download_and_the_leaderboard_link()
    {
        var server = await CoreApiServer.StartAsync();
        // Single fails unless the Store already holds a Leaderboards switch. OfflinePapers is
        // added instead.
        server.Store.Features.Single(f => f.Key == Features.Leaderboards).IsOn = false;
        server.Store.Features.Add(new FeatureSwitch { Key = Features.OfflinePapers, IsOn = false });
        await using var app = await RunningApp.StartAsync(server);
        await app.Nav.ShowModalAsync("signin");
        await app.SignInOnWallAsync();

        Assert.False((await app.PaperAsync(101)).CanDownload);
        await app.Get<DeepLinkRouter>().OpenAsync(new Uri("welmeren://examinationbody?id=1"));
        // The test waits for all four papers so that HasLeaderboard is read after the page has
        // finished loading.
        await app.UntilAsync(() => app.Page is ExamBodyViewModel { Papers.Count: 4 });
        Assert.False(((ExamBodyViewModel)app.Page!).HasLeaderboard);
    }
}
