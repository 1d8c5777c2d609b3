using Avalonia.Headless.XUnit;
using GalneZo.AppCore.ViewModels;

namespace GalneZo.Tests;

/// <summary>Job 1: the program's start.</summary>
public class StartJobTests
{
    [AvaloniaFact]
    public async Task With_no_session_the_start_lands_on_welcome()
    {
        await using var app = await RunningApp.StartAsync();

        var welcome = await app.PageAsync<WelcomeViewModel>();
        Assert.Contains(welcome.Choices, c => c.Label == "IELTS");
    }
}
