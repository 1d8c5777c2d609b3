using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.VisualTree;
using GalneZo.AppCore.Services;
using GalneZo.AppCore.ViewModels;
using GalneZo.Desktop;
using GalneZo.Desktop.Services;
using GalneZo.Stubs.CoreApi;
using Microsoft.Extensions.DependencyInjection;

namespace GalneZo.Tests;

/// <summary>
/// The real App started again the way the program starts, over the services App.ConfigureServices
/// registers and a fresh Core API stand-in in this process. Used from [AvaloniaFact] tests, which
/// share the one headless App that the test session sets up for the assembly.
/// </summary>
public sealed class RunningApp : IAsyncDisposable
{
    private RunningApp(CoreApiServer server, MainWindow window)
    {
        Server = server;
        Window = window;
    }

    public CoreApiServer Server { get; }
    public MainWindow Window { get; }
    public DesktopNavigator Nav => Window.Nav();
    public IServiceProvider Services => App.Services;
    public T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    /// <summary>The view model of the page on top: the modal when one is open, else the current page.</summary>
    public object? Page => (Nav.Modal ?? Nav.Current)?.DataContext;

    /// <summary>
    /// Starts a fresh stand-in (or reuses <paramref name="server"/>), points the app at it, empties
    /// the data folder unless <paramref name="keepData"/>, and starts the App again. A provider
    /// from <paramref name="services"/> goes in as App.ServicesOverride, as the stand-in start does.
    /// </summary>
    public static async Task<RunningApp> StartAsync(CoreApiServer? server = null, bool keepData = false,
        Func<SettingsStore, IServiceProvider>? services = null)
    {
        server ??= await CoreApiServer.StartAsync();
        Environment.SetEnvironmentVariable("MINOVO_API_URL", server.BaseUrl);
        var app = (App)Application.Current!;
        var lifetime = (IClassicDesktopStyleApplicationLifetime)app.ApplicationLifetime!;
        // Closing the old window must not shut the test session's dispatcher down.
        lifetime.MainWindow?.Close();
        if (!keepData)
            foreach (var file in Directory.EnumerateFiles(AppPaths.Root, "*", SearchOption.AllDirectories))
                File.Delete(file);
        App.ServicesOverride = services?.Invoke(new SettingsStore())!;
        try
        {
            app.OnFrameworkInitializationCompleted();
        }
        finally
        {
            App.ServicesOverride = null!;
        }
        var window = (MainWindow)lifetime.MainWindow!;
        window.Show();
        var running = new RunningApp(server, window);
        await running.UntilAsync(() => window.Nav().Current is not GalneZo.Desktop.Views.StartupView);
        return running;
    }

    /// <summary>Waits up to ten seconds for <paramref name="condition"/>, then asserts it.</summary>
    public async Task UntilAsync(Func<bool> condition)
    {
        for (var i = 0; i < 500 && !condition(); i++)
        {
            await Task.Delay(20);
            Window.UpdateLayout();
        }
        Assert.True(condition());
    }

    /// <summary>Waits for the page on top to be a <typeparamref name="T"/> that is not busy, and returns it.</summary>
    public async Task<T> PageAsync<T>() where T : GalneZo.AppCore.ViewModels.ViewModelBase
    {
        await UntilAsync(() => Page is T { IsBusy: false });
        return (T)Page!;
    }

    /// <summary>Signs in with <paramref name="email"/> and the seed's password through the app's session, as the e-mail form does.</summary>
    public Task<SignInResult> SignInAsync(string email = "ada@example.com") =>
        Get<SessionService>().SignInWithPasswordAsync(email, "Passw0rd!");

    /// <summary>Opens the e-mail form from the sign-in wall on top.</summary>
    public async Task<EmailSignInViewModel> EmailFormAsync()
    {
        await (await PageAsync<SignInViewModel>()).EmailSignInCommand.ExecuteAsync(null);
        return await PageAsync<EmailSignInViewModel>();
    }

    /// <summary>Signs in through the sign-in wall on top, by e-mail and the seed's password.</summary>
    public async Task SignInOnWallAsync(string email = "ada@example.com")
    {
        var form = await EmailFormAsync();
        (form.Identity, form.Password) = (email, "Passw0rd!");
        await form.SignInCommand.ExecuteAsync(null);
    }

    /// <summary>
    /// Waits for the alert or question that <paramref name="asking"/> (or the window itself) opens,
    /// accepts or cancels it, waits for <paramref name="asking"/> and returns the dialog's message.
    /// </summary>
    public async Task<string> AnswerAsync(Task? asking = null, bool accept = true)
    {
        var dialogs = Get<Dialogs>();
        await UntilAsync(() => dialogs.IsOpen);
        var message = dialogs.Message;
        (accept ? dialogs.AcceptCommand : dialogs.CancelCommand).Execute(null);
        await (asking ?? Task.CompletedTask);
        return message;
    }

    /// <summary>Opens a paper's page by its link and waits for the paper.</summary>
    public async Task<PaperViewModel> PaperAsync(long id)
    {
        await Get<DeepLinkRouter>().OpenAsync(new Uri($"welmeren://paper?id={id}"));
        await UntilAsync(() => Page is PaperViewModel { IsBusy: false, HasPaper: true });
        return (PaperViewModel)Page!;
    }

    public void Click(Control control)
    {
        var centre = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), Window)!.Value;
        Window.MouseDown(centre, MouseButton.Left);
        Window.MouseUp(centre, MouseButton.Left);
    }

    public bool Shows(string text) =>
        Window.GetVisualDescendants().OfType<TextBlock>().Any(t => t.Text == text && t.IsEffectivelyVisible);

    public async ValueTask DisposeAsync()
    {
        Window.Close();
        await Server.DisposeAsync();
    }
}

/// <summary>
/// The host's xdg-open, alone on PATH until disposed, noting each target the program hands it.
/// </summary>
public sealed class XdgOpen : IDisposable
{
    private readonly string _path = Environment.GetEnvironmentVariable("PATH")!;
    private readonly string _bin = Directory.CreateTempSubdirectory("talvetra-xdg").FullName;

    public XdgOpen()
    {
        File.WriteAllText(Script, $"#!/bin/sh\necho \"$1\" >> '{CallsFile}'\n");
        File.SetUnixFileMode(Script, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        Environment.SetEnvironmentVariable("PATH", _bin);
    }

    private string Script => Path.Combine(_bin, "xdg-open");
    private string CallsFile => Path.Combine(_bin, "calls");

    /// <summary>The targets handed over so far.</summary>
    public string[] Calls => File.Exists(CallsFile) ? File.ReadAllLines(CallsFile) : [];

    /// <summary>Takes xdg-open away, as on a host that has none.</summary>
    public void Remove() => File.Delete(Script);

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("PATH", _path);
        Directory.Delete(_bin, true);
    }
}
