/*
 * Checks where the program lands at start-up, depending on the stored token and the B2C sign-in.
 * Each test starts a headless app through RunningApp. Later starts pass keepData: true and expect
 * to find the token stored by the first run. Passing a server chooses whether that token is still
 * recognised.
 */
using Avalonia.Headless.XUnit;
using GalneZo.AppCore.Services;
using GalneZo.AppCore.ViewModels;
using GalneZo.Client.ClientConstants;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Stubs.CoreApi;
using GalneZo.Stubs.Start;

namespace GalneZo.Tests;

/// <summary>The program's start.</summary>
public class StartJobTests
{
    [AvaloniaFact]
    public async Task With_no_session_the_start_lands_on_welcome()
    {
        await using var app = await RunningApp.StartAsync();

        var welcome = await app.PageAsync<WelcomeViewModel>();
        Assert.Contains(welcome.Choices, c => c.Label == "IELTS");
    }

    [AvaloniaFact]
    public async Task A_stored_token_starts_signed_in_on_home()
    {
        await using var first = await RunningApp.StartAsync();
        await first.SignInAsync();

        // Reusing the first run's server means the stored token is still accepted, so start-up
        // skips welcome and goes to home.
        var again = await RunningApp.StartAsync(first.Server, keepData: true);

        Assert.Equal("home", again.Nav.Section);
        Assert.Equal("Ada Lovelace", again.Get<SessionService>().User?.UserName);
    }

    [AvaloniaFact]
    public async Task A_refused_token_tries_the_silent_B2C_session_before_falling_back_to_welcome()
    {
        await using var first = await RunningApp.StartAsync(services: StandInStart.Services);
        await first.Get<SessionService>().SignInWithB2CAsync();

        // A new server knows none of the old tokens; the B2C stand-in's session still signs in.
        await using var server = await CoreApiServer.StartAsync();
        var again = await RunningApp.StartAsync(server, keepData: true, services: StandInStart.Services);
        Assert.Equal("b2c@example.com", again.Get<SessionService>().User?.Email);

        // With the program's own B2C sign-in, which has no session here, the refused token leads to welcome.
        await using var last = await RunningApp.StartAsync(keepData: true);
        await last.PageAsync<WelcomeViewModel>();
        // Falling back to welcome leaves the refused token in secure storage rather than deleting
        // it.
        Assert.NotEmpty(await last.Get<ISecureStorageService>().Get(ClientSecureKeys.CoreApiJwtToken));
    }
}
