/*
 * Drives the leaderboard, invites, the community and competitions through their view models on a
 * running app, mostly for a learner signed in from the Me tab. The tests follow each page's flow:
 * a guest or no-exam state first, then the change a learner makes, then what the page and its
 * dialogs show. Dialogs are answered with AnswerAsync. Shared text is read back from the window's
 * clipboard, and group links from an XdgOpen.
 */
using Avalonia.Headless.XUnit;
using Avalonia.Input.Platform;
using GalneZo.AppCore.ViewModels;

namespace GalneZo.Tests;

/// <summary>The leaderboard, invites, the community and competitions.</summary>
public class CommunityJobTests
{
    /// <summary>Signed in from the Me tab, then on Me.</summary>
    private static async Task<RunningApp> SignedInOnMeAsync(string email)
    {
        var app = await RunningApp.StartAsync();
        await app.Nav.GoToTabAsync("me");
        await (await app.PageAsync<MeViewModel>()).SignInCommand.ExecuteAsync(null);
        await app.SignInOnWallAsync(email);
        // The modal must be closed before the Me tab is opened again, so that a caller's
        // PageAsync<MeViewModel> finds the Me page.
        await app.UntilAsync(() => app.Nav.Modal is null);
        await app.Nav.GoToTabAsync("me");
        return app;
    }

    [AvaloniaFact]
    public async Task Leaderboard_asks_for_an_exam_then_shows_the_week_and_my_place_as_I_join()
    {
        await using var app = await SignedInOnMeAsync("chioma@example.com");
        await (await app.PageAsync<MeViewModel>()).OpenLeaderboardCommand.ExecuteAsync(null);
        var board = await app.PageAsync<LeaderboardViewModel>();
        // Chioma starts with no exam chosen, so the board asks for one before it shows any rows.
        Assert.True(board.NoExam);

        await board.ChooseExamCommand.ExecuteAsync(null);
        var exams = await app.PageAsync<ExamsViewModel>();
        await exams.OpenCommand.ExecuteAsync(exams.Bodies.First(b => b.Name == "IELTS"));
        await (await app.PageAsync<ExamBodyViewModel>()).ChooseAsMyExamCommand.ExecuteAsync(null);
        await app.Nav.GoToTabAsync("me");
        // The same board instance updates once IELTS is the chosen exam. It joins the learner at
        // once, and as the only member they are first with 10 points.
        await app.UntilAsync(() => board is { HasExam: true, IsBusy: false, Joined: true });
        Assert.Equal("You: 10 points · 1st of 1", board.MyText);
        // The fourth value, true, marks the single row as the learner's own.
        Assert.Equal(new LeaderboardRowView("1st", "Chioma E.", "10 points", true), Assert.Single(board.Rows));

        // Setting Joined to false takes the learner off the board, leaving no rows. Setting it
        // back to true puts their row back.
        board.Joined = false;
        await app.UntilAsync(() => !board.IsBusy && board.Rows.Count == 0);
        board.Joined = true;
        await app.UntilAsync(() => !board.IsBusy && board.Rows.Count == 1);
        Assert.True(board.Joined);
    }

    [AvaloniaFact]
    public async Task Invite_shows_my_code_shares_it_and_claims_a_friends_code()
    {
        await using var app = await SignedInOnMeAsync("ada@example.com");
        await (await app.PageAsync<MeViewModel>()).OpenInviteCommand.ExecuteAsync(null);
        var invite = await app.PageAsync<InviteViewModel>();
        Assert.Equal("ADA001", invite.Code);
        Assert.Equal("1 friend joined and has taken a paper.", invite.FriendsText);

        await invite.ShareCommand.ExecuteAsync(null);
        Assert.Contains("My invite code: ADA001", await app.Window.Clipboard!.TryGetTextAsync());

        // With no friend code entered, claiming opens no dialog.
        await invite.ClaimCommand.ExecuteAsync(null);
        Assert.False(app.Window.Shell().Dialogs.IsOpen);

        // The code is typed in lower case yet still recognised as Ada's own, so codes are compared
        // without regard to case.
        invite.FriendCode = "ada001";
        Assert.Equal("That's your own invite code - share it with a friend instead.", await app.AnswerAsync(invite.ClaimCommand.ExecuteAsync(null)));

        invite.FriendCode = "CHIOMA004";
        await invite.ClaimCommand.ExecuteAsync(null);
        // After one successful claim, no further code can be claimed.
        Assert.False(invite.CanClaim);
        Assert.Equal("You joined with Chioma E.'s code.", invite.InvitedByText);
    }

    [AvaloniaFact]
    public async Task Community_asks_a_guest_to_sign_in_then_opens_groups_and_posts()
    {
        await using var app = await RunningApp.StartAsync();
        await app.Nav.GoToTabAsync("me");
        await (await app.PageAsync<MeViewModel>()).OpenCommunityCommand.ExecuteAsync(null);
        var community = await app.PageAsync<CommunityViewModel>();
        Assert.True(community.IsGuest);

        await community.SignInCommand.ExecuteAsync(null);
        await app.SignInOnWallAsync();
        await app.UntilAsync(() => app.Nav.Modal is null && community is { IsSignedIn: true, IsBusy: false } && community.Posts.Count == 3);
        Assert.Equal(["IELTS study group", "JAMB and WAEC group", "Announcements"], community.Groups.Select(g => g.Name));

        // The XdgOpen is disposed with the using at the end of the test. Its Calls list the
        // addresses the app asked to open.
        using var xdgOpen = new XdgOpen();
        await community.OpenGroupCommand.ExecuteAsync(community.Groups[0]);
        // Opening a group goes outside the app, so the test waits until the XdgOpen has recorded
        // the call.
        await app.UntilAsync(() => xdgOpen.Calls.Length > 0);
        Assert.Equal(["https://community.example.com/groups/ielts"], xdgOpen.Calls);

        await community.OpenPostCommand.ExecuteAsync(community.Posts[0]);
        var post = await app.PageAsync<PostViewModel>();
        Assert.Equal("How to read an IELTS passage in 20 minutes", post.Title);
        Assert.Contains("Skim the headings first", post.BodyHtml);
    }

    [AvaloniaFact]
    public async Task Competitions_list_by_stage_then_one_is_joined_and_ranked()
    {
        await using var app = await SignedInOnMeAsync("ada@example.com");
        await (await app.PageAsync<MeViewModel>()).OpenCompetitionsCommand.ExecuteAsync(null);
        var list = await app.PageAsync<CompetitionsViewModel>();
        Assert.Equal(["Running now", "Coming up", "Finished"], list.Groups.Select(g => g.Title));

        await list.OpenCommand.ExecuteAsync(list.Groups[0].Items[0]);
        var competition = await app.PageAsync<CompetitionViewModel>();
        Assert.Equal("IELTS Weekly Challenge", competition.Name);
        Assert.Contains("Practice sittings don't count.", competition.RulesHtml);
        Assert.True(competition.CanJoin);

        // Joining shows a dialog that AnswerAsync answers. After that the competition reads as
        // registered and can no longer be joined.
        await app.AnswerAsync(competition.JoinCommand.ExecuteAsync(null));
        Assert.True(competition is { IsRegistered: true, CanJoin: false });

        await competition.OpenRankingCommand.ExecuteAsync(null);
        var ranking = await app.PageAsync<RankingViewModel>();
        Assert.Equal("1st, Chioma Eze, 57 pts", Assert.Single(ranking.Rows).AccessibleText);
        // Ada has joined but has taken no qualifying paper, so only Chioma is ranked.
        Assert.Equal("You're not on the board yet. Take a qualifying paper to earn points.", ranking.YourPlaceText);
    }
}
