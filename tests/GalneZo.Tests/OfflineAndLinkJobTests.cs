/*
 * Covers offline papers and deep links. One test downloads a paper, sits it with the server
 * stopped, then submits again once a server is back on the same base URL. Another drives
 * OfflineVault directly, including its five-paper limit and its expiry, checked with a clock
 * shifted by Later. The rest check that links given at start or through DeepLinkRouter land on the
 * right page and section, and that DeepLinks.Parse maps each URI form to a target, id and slug, or
 * to null.
 */
using Avalonia.Headless.XUnit;
using GalneZo.AppCore.Exam;
using GalneZo.AppCore.Services;
using GalneZo.AppCore.ViewModels;
using GalneZo.Desktop;
using GalneZo.Stubs.CoreApi;
using GalneZo.Stubs.Start;
using Microsoft.Extensions.DependencyInjection;

namespace GalneZo.Tests;

/// <summary>Offline papers, and the deep links given at the program's start.</summary>
public class OfflineAndLinkJobTests
{
    /// <summary>The clock a given time from now.</summary>
    private sealed class Later(TimeSpan by) : TimeProvider
    {
        /// <summary>
        /// Adds the fixed offset to TimeProvider.System on every call, so time still moves during a
        /// test while staying the given span ahead.
        /// </summary>
        public override DateTimeOffset GetUtcNow() => System.GetUtcNow() + by;
    }

    [AvaloniaFact]
    public async Task A_paper_downloaded_and_sat_with_the_server_stopped_is_marked_once_it_is_back_then_removed()
    {
        // The B2C stand-in's silent session renews the token that the new server doesn't know.
        await using var app = await RunningApp.StartAsync(services: StandInStart.Services);
        await app.Get<SessionService>().SignInWithB2CAsync();
        // A paper link opened through the router lands on the paper page; the wait needs loading
        // finished and downloading allowed.
        await app.Get<DeepLinkRouter>().OpenAsync(new Uri("welmeren://paper?id=102"));
        await app.UntilAsync(() => app.Page is PaperViewModel { IsBusy: false, CanDownload: true });
        var paper = (PaperViewModel)app.Page!;
        await paper.DownloadCommand.ExecuteAsync(null);
        Assert.True(paper.IsDownloaded);

        await app.Nav.GoToTabAsync("me");
        (await app.PageAsync<MeViewModel>()).OpenOfflineCommand.Execute(null);
        var offline = await app.PageAsync<OfflinePapersViewModel>();
        var item = Assert.Single(offline.Papers);

        // With the server stopped before opening, the sitting runs offline and the first submit
        // fails. The picked answer is still kept locally, as the LoadOfflineAsync check on
        // question 1101 shows.
        await app.Server.StopAsync();
        await offline.OpenCommand.ExecuteAsync(item);
        var exam = await app.PageAsync<ExamScreenViewModel>();
        await app.UntilAsync(() => exam.IsRunning);
        Assert.True(exam.IsOffline);
        Assert.EndsWith("b2c@example.com", exam.WatermarkText);
        await exam.PickCommand.ExecuteAsync(exam.Choices.Single(c => c.Text == "the main idea"));
        await app.AnswerAsync(exam.SubmitCommand.ExecuteAsync(null));
        Assert.StartsWith("You're offline.", exam.ErrorMessage);
        Assert.Equal("the main idea", (await app.Get<ExamEngine>().LoadOfflineAsync(102))!.Answers[1101].Text);

        // A server started on the same BaseUrl lets the second submit reach it. The server then
        // holds exactly one sitting for that account, with the offline answer and a result, and
        // the local offline copy of paper 102 is gone.
        await using var back = await CoreApiServer.StartAsync(app.Server.BaseUrl);
        await app.AnswerAsync(exam.SubmitCommand.ExecuteAsync(null));
        Assert.True(exam.HasScore);
        var sitting = Assert.Single(back.Store.Sessions, s => back.Store.Account(s.UserId)!.Email == "b2c@example.com");
        Assert.Equal((102L, "the main idea"), (sitting.ExaminationId, sitting.Answers[1101].Text));
        Assert.NotNull(sitting.Result);
        Assert.Null(await app.Get<ExamEngine>().LoadOfflineAsync(102));

        // Removing the only item empties both the page's list and the vault.
        await offline.RemoveCommand.ExecuteAsync(item);
        Assert.True(offline.IsEmpty);
        Assert.Empty(await app.Get<OfflineVault>().ListAsync());
    }

    /// <summary>
    /// Five downloads succeed and a sixth is refused with an error instead of an entry. Stored
    /// questions all carry NoAnswer. A vault with a clock seven days ahead finds nothing, and after
    /// that the original vault can't load the paper either, so the expired entry is dropped from
    /// the shared storage, not only hidden from the later clock.
    /// </summary>
    [AvaloniaFact]
    public async Task The_vault_seals_papers_without_answers_keeps_five_and_drops_them_a_week_on()
    {
        await using var app = await RunningApp.StartAsync();
        await app.SignInAsync();
        var vault = app.Get<OfflineVault>();
        foreach (var id in new long[] { 101, 102, 201, 301, 401 })
            Assert.NotNull((await vault.DownloadAsync(id, "", "", TimeSpan.FromMinutes(20))).Entry);

        var (refused, error) = await vault.DownloadAsync(501, "", "", TimeSpan.FromMinutes(20));
        Assert.Null(refused);
        Assert.StartsWith("You can keep 5 papers for offline study at a time.", error);
        Assert.All((await vault.LoadAsync(102))!.Questions, q => Assert.Equal(AnswerFormat.NoAnswer, q.Answer));

        // ActivatorUtilities fills the remaining constructor arguments from the app's services and
        // uses the Later clock as the explicit one.
        var weekOn = ActivatorUtilities.CreateInstance<OfflineVault>(app.Services, new Later(TimeSpan.FromDays(7)));
        Assert.Null(await weekOn.LoadAsync(102));
        Assert.Empty(await weekOn.ListAsync());
        Assert.Null(await vault.LoadAsync(102));
    }

    /// <summary>
    /// App.LaunchLink is static and is read at start-up, so it is reset in finally to keep the link
    /// out of later tests.
    /// </summary>
    [AvaloniaFact]
    public async Task A_link_given_at_start_opens_its_paper_over_the_first_screen()
    {
        App.LaunchLink = new Uri("https://exampractice.example/paper?id=201");
        try
        {
            await using var app = await RunningApp.StartAsync();
            await app.UntilAsync(() => app.Page is PaperViewModel { IsBusy: false, HasPaper: true });
            Assert.Equal(201L, ((PaperViewModel)app.Page!).Paper!.Id);
            Assert.Equal("exams", app.Nav.Section);
        }
        finally
        {
            App.LaunchLink = null;
        }
    }

    /// <summary>
    /// A mailto link parses to nothing and leaves the welcome page in place. A slug path under
    /// exams opens that exam body. A result link opened while signed out goes to the wall, and
    /// after signing in as the owner, the result page opens in the results section.
    /// </summary>
    [AvaloniaFact]
    public async Task Links_that_parse_to_nothing_stay_put_a_slug_alias_opens_its_body_and_a_result_passes_through_sign_in()
    {
        await using var app = await RunningApp.StartAsync();
        var router = app.Get<DeepLinkRouter>();
        await router.OpenAsync(new Uri("mailto:ada@example.com"));
        Assert.IsType<WelcomeViewModel>(app.Page);

        await router.OpenAsync(new Uri("welmeren://exams/pmp"));
        Assert.Equal("PMI", (await app.PageAsync<ExamBodyViewModel>()).Title);

        var chioma = app.Server.Store.Accounts.Single(a => a.Email == "chioma@example.com").Id;
        // Picks a sitting of that account that has a result, so the link carries a real result id.
        var result = app.Server.Store.Sessions.First(s => s.UserId == chioma && s.Result is not null).Result!.Id;
        await router.OpenAsync(new Uri($"welmeren://resultdetails?id={result}"));
        await app.SignInOnWallAsync("chioma@example.com");
        await app.PageAsync<ResultViewModel>();
        Assert.Equal("results", app.Nav.Section);
    }

    /// <summary>
    /// A paper link with no id, and a body id too large for a long, both fall back to Exams.
    /// Leading and trailing "+" around the exam value are dropped. With "Exam=x" before "exam=…",
    /// the later pair supplies the slug, decoded and keeping everything after its first "=". An
    /// upper-case scheme, host and path still map to Results.
    /// </summary>
    [Theory]
    [InlineData("welmeren://examinations", LinkTarget.Exams, null, null)]
    [InlineData("https://exampractice.example/exams", LinkTarget.Exams, null, null)]
    [InlineData("welmeren://paper", LinkTarget.Exams, null, null)]
    [InlineData("welmeren://examinationbody?id=99999999999999999999", LinkTarget.Exams, null, null)]
    [InlineData("welmeren://exambody?exam=+ielts+", LinkTarget.ExamBody, null, "ielts")]
    [InlineData("welmeren://exambody?Exam=x&exam=a%2Bb=c", LinkTarget.ExamBody, null, "a+b=c")]
    [InlineData("HTTP://EXAMPRACTICE.EXAMPLE/Results", LinkTarget.Results, null, null)]
    [InlineData("https://exampractice.example/", LinkTarget.Home, null, null)]
    [InlineData("welmeren://profile", LinkTarget.Me, null, null)]
    [InlineData("welmeren://communityposts", LinkTarget.Community, null, null)]
    [InlineData("welmeren://communitypost?id=4", LinkTarget.Post, 4L, null)]
    [InlineData("welmeren://competitiondetail", LinkTarget.Competitions, null, null)]
    public void Deep_links_parse_their_other_branches(string link, LinkTarget target, long? id, string? slug)
    {
        // The null-forgiving operator relies on every case here parsing; the tuple compares
        // target, id and slug in one assertion.
        var parsed = DeepLinks.Parse(new Uri(link))!;
        Assert.Equal((target, id, slug), (parsed.Target, parsed.Id, parsed.ExamSlug));
    }

    [Fact]
    public void Relative_links_and_other_schemes_on_the_site_parse_to_nothing()
    {
        // A relative URI, and a scheme other than the web ones on the site's host, both give null.
        Assert.Null(DeepLinks.Parse(new Uri("/paper?id=1", UriKind.Relative)));
        Assert.Null(DeepLinks.Parse(new Uri("ftp://exampractice.example/paper?id=1")));
    }
}
