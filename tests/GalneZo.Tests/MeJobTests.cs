/*
 * Drives the Me tab of a running headless app from start to finish. Each test starts a RunningApp,
 * disposed when its scope ends, and reaches the Me page through MeAsync. It then acts through
 * view-model commands or by clicking real controls found in the visual tree. It checks what the
 * window shows, what the server's store holds and which settings persist. Restart checks start
 * another app on the same server with keepData, so settings written by the first are read back,
 * and the last test is a plain theory over the static initials rule.
 */
using System.Text.RegularExpressions;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Styling;
using Avalonia.VisualTree;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Services;
using GalneZo.AppCore.ViewModels;
using GalneZo.Desktop.Services;
using GalneZo.Stubs.CoreApi;
using GalneZo.Stubs.Start;

namespace GalneZo.Tests;

/// <summary>The Me tab, its settings, its links and deleting the account, against the stand-in.</summary>
public class MeJobTests
{
    /// <summary>
    /// Signs in first unless told not to, then switches to the me tab and waits for its page model.
    /// UpdateLayout runs after the page arrives, so that visual-tree lookups such as Row see the
    /// controls of the Me view rather than those of the previous tab.
    /// </summary>
    private static async Task<MeViewModel> MeAsync(RunningApp app, bool signIn = true)
    {
        if (signIn) await app.SignInAsync();
        await app.Nav.GoToTabAsync("me");
        var me = await app.PageAsync<MeViewModel>();
        app.Window.UpdateLayout();
        return me;
    }

    /// <summary>The button of the Me view that shows <paramref name="label"/>.</summary>
    private static Button Row(RunningApp app, string label) =>
        app.Window.GetVisualDescendants().OfType<Button>().First(b => b.IsEffectivelyVisible
            && (b.Content as string == label || b.GetVisualDescendants().OfType<TextBlock>().Any(t => t.Text == label)));

    /// <summary>
    /// Checks the guest path first. The sign-in command leads to the wall, and the account text is
    /// checked only once the page reports both signed in and joined. Each link row is then invoked
    /// and must open its page before the next row is tried.
    /// </summary>
    [AvaloniaFact]
    public async Task Me_asks_a_guest_to_sign_in_then_shows_the_account_and_its_links_open_their_screens()
    {
        await using var app = await RunningApp.StartAsync();
        var me = await MeAsync(app, signIn: false);
        Assert.True(me.IsGuest);
        Assert.True(app.Shows(S.YoureBrowsingAsAGuest));

        // SignInCommand only starts the flow; SignInOnWallAsync completes it on the wall, and the
        // wait below holds until the current page is a Me page with both flags set.
        await me.SignInCommand.ExecuteAsync(null);
        await app.SignInOnWallAsync();
        await app.UntilAsync(() => app.Page is MeViewModel { IsSignedIn: true, HasJoined: true });
        app.Window.UpdateLayout();
        Assert.False(app.Shows(S.YoureBrowsingAsAGuest));
        Assert.StartsWith("Member since ", me.JoinedText);   // September 2024 in UTC; the month is the local one
        // JoinedText is taken from the model itself, so this only checks that it is on screen,
        // without fixing the local month.
        foreach (var text in new[] { "Ada Lovelace", "AL", "ada@example.com", me.JoinedText, "Free", "Not chosen yet" })
            Assert.True(app.Shows(text), text);

        (string Label, Type Page)[] links =
        [
            (S.Plan, typeof(PlansViewModel)), (S.PreparingFor, typeof(ExamsViewModel)), (S.MyResults, typeof(ResultsViewModel)),
            (S.OfflinePapers, typeof(OfflinePapersViewModel)), (S.StreaksAndGoals, typeof(ProgressViewModel)),
            (S.Leaderboard, typeof(LeaderboardViewModel)), (S.InviteFriends, typeof(InviteViewModel)),
            (S.GroupsAndPosts, typeof(CommunityViewModel)), (S.Competitions, typeof(CompetitionsViewModel)),
        ];
        // Each tuple pairs a row label with the page model type it must open. Returning with
        // SelectSectionAsync and waiting for MeViewModel restores the Me view; without this, the
        // next Row lookup would search the page just opened.
        foreach (var (label, page) in links)
        {
            var row = Row(app, label);
            // Runs the row's bound command with its own parameter, the same pair a click would
            // invoke.
            row.Command!.Execute(row.CommandParameter);
            await app.UntilAsync(() => page.IsInstanceOfType(app.Page));
            await app.Nav.SelectSectionAsync("me");
            await app.PageAsync<MeViewModel>();
        }
    }

    /// <summary>
    /// Light and Dark are checked on ActualThemeVariant right after the click, with no wait, so the
    /// change must apply synchronously. After each restart, RequestedThemeVariant is checked before
    /// the Me page is opened, so the saved choice has to be applied at start-up and not by the
    /// page.
    /// </summary>
    [AvaloniaFact]
    public async Task Theme_applies_at_once_and_is_kept_across_a_restart()
    {
        await using var app = await RunningApp.StartAsync();
        await MeAsync(app, signIn: false);
        app.Click(Row(app, S.Light));
        Assert.Equal(ThemeVariant.Light, Application.Current!.ActualThemeVariant);
        app.Click(Row(app, S.Dark));
        Assert.Equal(ThemeVariant.Dark, Application.Current.ActualThemeVariant);

        // A second app with keepData on the same server reads the settings the first one wrote.
        var again = await RunningApp.StartAsync(app.Server, keepData: true);
        Assert.Equal(ThemeVariant.Dark, Application.Current.RequestedThemeVariant);
        Assert.True((await MeAsync(again, signIn: false)).IsDarkTheme);
        again.Click(Row(again, S.System));
        // The System row maps to ThemeVariant.Default, which leaves the variant to the platform.
        Assert.Equal(ThemeVariant.Default, Application.Current.RequestedThemeVariant);

        var last = await RunningApp.StartAsync(app.Server, keepData: true);
        Assert.Equal(ThemeVariant.Default, Application.Current.RequestedThemeVariant);
        Assert.True((await MeAsync(last, signIn: false)).IsSystemTheme);
    }

    /// <summary>
    /// On a desktop without notification permission, switching the reminder on raises an alert, and
    /// then the switch, the model and the stored setting all end up off.
    /// </summary>
    [AvaloniaFact]
    public async Task Without_notifications_on_the_desktop_the_reminder_switch_says_so_and_goes_back_off()
    {
        await using var app = await RunningApp.StartAsync();
        var me = await MeAsync(app, signIn: false);
        // Single also asserts that the Me view holds exactly one ToggleSwitch.
        var toggle = app.Window.GetVisualDescendants().OfType<ToggleSwitch>().Single();
        Assert.True(toggle.IsEffectivelyVisible);

        app.Click(toggle);
        // The alert's text comes back from AnswerAsync and is checked below.
        var alert = await app.AnswerAsync();

        Assert.Contains("You can allow them in your computer's settings.", alert);
        // The switch returns to off after the alert rather than at once, so the test waits for it.
        await app.UntilAsync(() => toggle.IsChecked == false);
        Assert.False(me.ReminderOn);
        // The stored read passes true as its default, so a false result proves that a value was
        // written, not merely left absent.
        Assert.False(await app.Get<SettingsStore>().Get("reminder.on", true));
    }

    /// <summary>
    /// With a mail handler present, no dialog opens and the handler gets one mailto call. After
    /// Remove, the same command falls back to an alert that carries SupportEmail.
    /// </summary>
    [AvaloniaFact]
    public async Task Feedback_asks_the_mail_app_and_with_none_shows_the_address()
    {
        await using var app = await RunningApp.StartAsync();
        var me = await MeAsync(app, signIn: false);
        using var xdgOpen = new XdgOpen();
        await me.SendFeedbackCommand.ExecuteAsync(null);
        Assert.False(app.Get<Dialogs>().IsOpen);
        // Waiting on the call count allows the launch to land after the command's task has
        // finished.
        await app.UntilAsync(() => xdgOpen.Calls.Length == 1);
        // Spaces in the subject are percent-encoded as %20, and the body follows as a further
        // query value.
        Assert.StartsWith("mailto:support@studyhub.example?subject=Feedback%20on%20the%20Minovo%20app&body=", xdgOpen.Calls[0]);

        xdgOpen.Remove();
        // This AnswerAsync overload is given the command's task and returns the text of the alert
        // raised while it runs.
        Assert.Contains(MeViewModel.SupportEmail, await app.AnswerAsync(me.SendFeedbackCommand.ExecuteAsync(null)));
    }

    [AvaloniaFact]
    public async Task Privacy_and_terms_open_in_the_browser()
    {
        await using var app = await RunningApp.StartAsync();
        var me = await MeAsync(app, signIn: false);
        using var xdgOpen = new XdgOpen();
        await me.OpenPrivacyCommand.ExecuteAsync(null);
        await me.OpenTermsCommand.ExecuteAsync(null);
        await app.UntilAsync(() => xdgOpen.Calls.Length == 2);
        // Calls are sorted before the comparison, so the two opens may be recorded in either
        // order.
        Assert.Equal([MeViewModel.PrivacyUrl.ToString(), MeViewModel.TermsUrl.ToString()], xdgOpen.Calls.Order());
    }

    /// <summary>
    /// Uses the services from StandInStart and signs in through SignInWithB2CAsync. The account's
    /// name is then changed directly in the server store, so Name and Initials can only change if
    /// each command reads the profile again.
    /// </summary>
    [AvaloniaFact]
    public async Task Edit_profile_and_change_password_go_through_B2C_and_refresh_me()
    {
        await using var app = await RunningApp.StartAsync(services: StandInStart.Services);
        await app.Get<SessionService>().SignInWithB2CAsync();
        var me = await MeAsync(app, signIn: false);
        Assert.Equal("Bea Stand-in", me.Name);

        // The expected initials are the first letters of the new name's first two parts.
        app.Server.Store.Accounts.Single(a => a.Email == "b2c@example.com").UserName = "Beatrice Okon";
        await me.EditProfileCommand.ExecuteAsync(null);
        Assert.Equal(("Beatrice Okon", "BO"), (me.Name, me.Initials));

        app.Server.Store.Accounts.Single(a => a.Email == "b2c@example.com").UserName = "Bea Okon";
        // The change command is started but not awaited until its toast appears. Awaiting it
        // afterwards rethrows any exception it ended with.
        var change = me.ChangePasswordCommand.ExecuteAsync(null);
        await app.UntilAsync(() => app.Get<Dialogs>().Toast == "Password changed");
        await change;
        Assert.Equal("Bea Okon", me.Name);
    }

    /// <summary>
    /// The server gets a temporary mail folder, and the code it mails lands there as a file that
    /// the test reads.
    /// </summary>
    [AvaloniaFact]
    public async Task Delete_account_mails_a_code_refuses_a_wrong_or_short_one_and_the_right_one_deletes_and_signs_out()
    {
        var mail = Directory.CreateTempSubdirectory("talvetra-mail").FullName;
        await using var app = await RunningApp.StartAsync(await CoreApiServer.StartAsync(mailFolder: mail));
        var me = await MeAsync(app);
        // The delete command first shows a confirm dialog. AcceptText is read after answering it,
        // to check the label that dialog offered.
        await app.AnswerAsync(me.DeleteAccountCommand.ExecuteAsync(null));
        Assert.Equal("Email me a code", app.Get<Dialogs>().AcceptText);
        var page = await app.PageAsync<DeleteAccountViewModel>();
        Assert.Contains("ada@example.com", page.EmailText);

        // An empty code and a short padded one both leave Delete disabled, while "wrong-code" is
        // let through and refused by the server.
        Assert.False(page.DeleteCommand.CanExecute(null));
        page.Code = "  12  ";
        Assert.False(page.DeleteCommand.CanExecute(null));
        page.Code = "wrong-code";
        await page.DeleteCommand.ExecuteAsync(null);
        Assert.StartsWith("That code didn't work.", page.ErrorMessage);
        // The account is still present, so a refused code deletes nothing.
        Assert.Contains(app.Server.Store.Accounts, a => a.Email == "ada@example.com");

        // Single requires exactly one mailed file; the regex captures the digits between "account
        // is " and the full stop.
        var code = Regex.Match(File.ReadAllText(Directory.GetFiles(mail).Single()), @"account is (\d+)\.").Groups[1].Value;
        // The code is padded with spaces to show that surrounding whitespace is ignored.
        page.Code = $" {code} ";
        Assert.StartsWith("Your account and everything in it has been deleted.", await app.AnswerAsync(page.DeleteCommand.ExecuteAsync(null)));

        // After deletion, the server has no such account, the session is signed out, the modal is
        // closed and navigation is back on home.
        Assert.DoesNotContain(app.Server.Store.Accounts, a => a.Email == "ada@example.com");
        Assert.False(app.Get<SessionService>().IsSignedIn);
        Assert.Null(app.Nav.Modal);
        Assert.Equal("home", app.Nav.Section);
    }

    /// <summary>
    /// InitialsOf upper-cases the first letter of each of the first two parts: three words give two
    /// letters, the underscore in the second case splits parts, one word gives one letter, and a
    /// name made only of spaces and punctuation gives "?".
    /// </summary>
    [Theory]
    [InlineData("Mary Ann Lee", "MA")]
    [InlineData("ann_lee@mail.example", "AL")]
    [InlineData("bea", "B")]
    [InlineData(" ._@ ", "?")]
    public void Initials_come_from_the_first_two_parts_of_the_name(string name, string initials)
        => Assert.Equal(initials, MeViewModel.InitialsOf(name));
}
