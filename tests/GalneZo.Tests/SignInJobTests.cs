/*
 * End-to-end tests that start the real app headlessly over a fresh Core API server and drive it
 * through its view models: the welcome screen's pick, sign-in and browse paths, e-mail sign-in
 * returning to the screen that asked, the messages for refused sign-ins, the B2C and
 * forgot-password flows, and signing out. Each test starts its own RunningApp with an emptied data
 * folder, waits with PageAsync for the page it expects before acting on it, and disposes app and
 * server through await using, so no sign-in state carries from one test to the next.
 */
using Avalonia.Headless.XUnit;
using GalneZo.AppCore.Services;
using GalneZo.AppCore.ViewModels;
using GalneZo.Client.ClientConstants;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Stubs.Start;

namespace GalneZo.Tests;

/// <summary>The welcome screen, signing in (e-mail and password, B2C stand-in) and signing out.</summary>
public class SignInJobTests
{
    /// <summary>
    /// Continue while signed out keeps the pick locally: Home shows it as MyExam and the catalog's
    /// local preparing-for value holds the same id.
    /// </summary>
    [AvaloniaFact]
    public async Task Welcome_continue_keeps_the_pick_on_the_device_and_lands_on_home()
    {
        await using var app = await RunningApp.StartAsync();
        var welcome = await app.PageAsync<WelcomeViewModel>();
        var ielts = welcome.Choices.Single(c => c.Label == "IELTS");

        welcome.PickCommand.Execute(ielts);
        await welcome.ContinueCommand.ExecuteAsync(null);

        var home = await app.PageAsync<HomeViewModel>();
        Assert.Equal(ielts.Id, home.MyExam?.Id);
        Assert.Equal(ielts.Id, await app.Get<ExamCatalog>().GetLocalPreparingForAsync());
    }

    [AvaloniaFact]
    public async Task Welcome_sign_in_opens_the_wall_and_browse_lands_on_exams()
    {
        await using var app = await RunningApp.StartAsync();
        var welcome = await app.PageAsync<WelcomeViewModel>();

        // Not now closes the wall and brings the welcome page back, after which the test goes on
        // using the welcome view model captured before the wall opened.
        await welcome.SignInCommand.ExecuteAsync(null);
        (await app.PageAsync<SignInViewModel>()).NotNowCommand.Execute(null);
        await app.PageAsync<WelcomeViewModel>();
        await welcome.BrowseCommand.ExecuteAsync(null);

        await app.PageAsync<ExamsViewModel>();
    }

    [AvaloniaFact]
    public async Task A_pick_made_signed_out_goes_to_the_account_on_sign_in()
    {
        await using var app = await RunningApp.StartAsync();
        var welcome = await app.PageAsync<WelcomeViewModel>();
        var ielts = welcome.Choices.Single(c => c.Label == "IELTS");
        // The pick is made before signing in, so the assertion below shows that signing in on the
        // wall carries the local pick to the server's account record.
        welcome.PickCommand.Execute(ielts);
        await welcome.SignInCommand.ExecuteAsync(null);

        await app.SignInOnWallAsync();

        Assert.Equal(ielts.Id, app.Server.Store.Accounts.Single(a => a.Email == "ada@example.com").PreparingFor);
    }

    [AvaloniaFact]
    public async Task Email_sign_in_closes_the_wall_and_returns_to_the_screen_it_came_from()
    {
        await using var app = await RunningApp.StartAsync();
        await app.Nav.GoToTabAsync("results");
        // Opening the wall from the Results tab is what lets sign-in return there: afterwards no
        // modal is open and Results is on top, no longer in guest mode.
        await (await app.PageAsync<ResultsViewModel>()).SignInCommand.ExecuteAsync(null);
        var email = await app.EmailFormAsync();

        email.Identity = "ada@example.com";
        // With only the identity filled the command cannot run; it needs the password as well.
        Assert.False(email.SignInCommand.CanExecute(null));
        email.Password = "Passw0rd!";
        await email.SignInCommand.ExecuteAsync(null);

        var results = await app.PageAsync<ResultsViewModel>();
        Assert.Null(app.Nav.Modal);
        Assert.False(results.IsGuest);
        Assert.Equal("Ada Lovelace", app.Get<SessionService>().User?.UserName);
    }

    /// <summary>
    /// Three refusals in a row: a wrong password, an account whose e-mail is not confirmed, and a
    /// server that has gone. AnswerAsync waits for each dialog, accepts it, awaits the command and
    /// returns the dialog's message.
    /// </summary>
    [AvaloniaFact]
    public async Task Refused_sign_ins_say_why()
    {
        await using var app = await RunningApp.StartAsync();
        await (await app.PageAsync<WelcomeViewModel>()).SignInCommand.ExecuteAsync(null);
        var email = await app.EmailFormAsync();

        email.Identity = "ada@example.com";
        email.Password = "wrong";
        Assert.Equal("The email or password is incorrect.", await app.AnswerAsync(email.SignInCommand.ExecuteAsync(null)));

        email.Identity = "ben@example.com";
        email.Password = "Passw0rd!";
        Assert.StartsWith("Please confirm your email first.", await app.AnswerAsync(email.SignInCommand.ExecuteAsync(null)));

        // Disposing the server mid-test makes the next request fail, which must show the generic
        // message and leave the session signed out.
        await app.Server.DisposeAsync();
        Assert.Equal("Sign-in failed. Please try again.", await app.AnswerAsync(email.SignInCommand.ExecuteAsync(null)));
        Assert.False(app.Get<SessionService>().IsSignedIn);
    }

    [AvaloniaFact]
    public async Task B2C_sign_in_and_forgot_password_sign_the_stand_in_account_in()
    {
        // The services come from StandInStart.Services; with them both Forgot password and the
        // wall's own sign-in command end with the session signed in.
        await using var app = await RunningApp.StartAsync(services: StandInStart.Services);
        var session = app.Get<SessionService>();
        await (await app.PageAsync<WelcomeViewModel>()).SignInCommand.ExecuteAsync(null);

        await (await app.EmailFormAsync()).ForgotPasswordCommand.ExecuteAsync(null);
        // Forgot password opens no further page to fill in: the test waits until the modal has
        // closed and the session is signed in, then signs out so the second path starts signed
        // out.
        await app.UntilAsync(() => app.Nav.Modal is null && session.IsSignedIn);
        await session.SignOutAsync();

        await app.Nav.GoToTabAsync("me");
        await (await app.PageAsync<MeViewModel>()).SignInCommand.ExecuteAsync(null);
        await (await app.PageAsync<SignInViewModel>()).SignInCommand.ExecuteAsync(null);

        // Starting from the Me tab, sign-in must close the modal and leave Section at me.
        Assert.Null(app.Nav.Modal);
        Assert.Equal("me", app.Nav.Section);
        Assert.Equal("b2c@example.com", session.User?.Email);
    }

    [AvaloniaFact]
    public async Task Sign_out_from_me_drops_the_token_and_gated_screens_ask_to_sign_in()
    {
        await using var app = await RunningApp.StartAsync();
        await app.SignInAsync();
        await app.Nav.GoToTabAsync("me");
        var me = await app.PageAsync<MeViewModel>();

        // Sign out asks for confirmation first; AnswerAsync accepts it and waits for the command
        // to finish.
        await app.AnswerAsync(me.SignOutCommand.ExecuteAsync(null));

        // After sign-out the JWT kept in secure storage reads back as an empty string.
        Assert.Equal(string.Empty, await app.Get<ISecureStorageService>().Get(ClientSecureKeys.CoreApiJwtToken));
        await app.Nav.GoToTabAsync("results");
        // Opening Results after sign-out must show its guest state.
        Assert.True((await app.PageAsync<ResultsViewModel>()).IsGuest);
    }
}
