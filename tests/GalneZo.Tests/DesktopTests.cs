using System.Reflection;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Logging;
using Avalonia.Media;
using Avalonia.VisualTree;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.ViewModels;
using GalneZo.Desktop;
using GalneZo.Desktop.Services;
using Microsoft.Extensions.DependencyInjection;

[assembly: AvaloniaTestApplication(typeof(GalneZo.Tests.DesktopTestApp))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalneZo.Tests;

/// <summary>The real App on the headless platform, its data in a temp folder and no Core API reachable.</summary>
public static class DesktopTestApp
{
    public static AppBuilder BuildAvaloniaApp()
    {
        Environment.SetEnvironmentVariable("MINOVO_DESKTOP_DATA", Directory.CreateTempSubdirectory("talvetra-tests").FullName);
        Environment.SetEnvironmentVariable("MINOVO_API_URL", "http://127.0.0.1:9/");
        var builder = AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
        // The session sets the App up with no lifetime, and the App opens its window only under the desktop one;
        // tests close and open windows, so only an explicit call ends it.
        typeof(AppBuilder).GetField("_lifetime", BindingFlags.NonPublic | BindingFlags.Instance)!
            .SetValue(builder, new ClassicDesktopStyleApplicationLifetime { ShutdownMode = ShutdownMode.OnExplicitShutdown });
        return builder;
    }
}

/// <summary>The window's own jobs, through App, MainWindow and the services App.ConfigureServices registers.</summary>
public class DesktopTests
{
    /// <summary>Shows the window the App opened at setup, or on a restart the one it opens again.</summary>
    private static async Task<MainWindow> StartAsync(bool restart = false)
    {
        var app = (App)Application.Current!;
        if (restart)
            app.OnFrameworkInitializationCompleted();
        var window = (MainWindow)((IClassicDesktopStyleApplicationLifetime)app.ApplicationLifetime!).MainWindow!;
        window.Show();
        // The startup screen hands over once the session restore has failed to reach the Core API.
        await UntilAsync(() => window.Nav().Current is not GalneZo.Desktop.Views.StartupView);
        return window;
    }

    private static async Task UntilAsync(Func<bool> condition)
    {
        for (var i = 0; i < 500 && !condition(); i++)
            await Task.Delay(20);
        Assert.True(condition());
    }

    private static void Click(Window window, Control control)
    {
        var centre = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), window)!.Value;
        window.MouseDown(centre, MouseButton.Left);
        window.MouseUp(centre, MouseButton.Left);
    }

    private static bool Shows(Window window, string text) =>
        window.GetVisualDescendants().OfType<TextBlock>().Any(t => t.Text == text && t.IsEffectivelyVisible);

    [AvaloniaFact]
    public async Task Sidebar_selects_its_section()
    {
        var window = await StartAsync();
        await window.Nav().GoToTabAsync("home");
        window.UpdateLayout();

        var results = window.GetVisualDescendants().OfType<Button>().Single(b => b.CommandParameter as string == "results");
        Click(window, results);

        await UntilAsync(() => window.Nav().Current is GalneZo.Desktop.Views.ResultsView);
        Assert.True(window.Shell().IsResults);
    }

    [AvaloniaFact]
    public async Task Escape_closes_an_alert_before_it_goes_back()
    {
        var window = await StartAsync();
        await window.Nav().GoToTabAsync("home");
        await window.Nav().GoToAsync("community");
        _ = window.Shell().Dialogs.AlertAsync("Title", "An alert");
        await UntilAsync(() => window.Shell().Dialogs.IsOpen);

        window.KeyPress(Key.Escape, RawInputModifiers.None, PhysicalKey.Escape, null);
        await UntilAsync(() => !window.Shell().Dialogs.IsOpen);
        Assert.IsType<GalneZo.Desktop.Views.CommunityView>(window.Nav().Current);

        window.KeyPress(Key.Escape, RawInputModifiers.None, PhysicalKey.Escape, null);
        await UntilAsync(() => window.Nav().Current is GalneZo.Desktop.Views.HomeView);
    }

    [AvaloniaFact]
    public async Task Back_arrow_walks_back()
    {
        var window = await StartAsync();
        await window.Nav().GoToTabAsync("home");
        await window.Nav().GoToAsync("community");
        window.UpdateLayout();

        var community = (CommunityViewModel)window.Nav().Current!.DataContext!;
        var back = window.Nav().Current!.GetVisualDescendants().OfType<Button>().First(b => b.Command == community.BackCommand);
        Click(window, back);

        await UntilAsync(() => window.Nav().Current is GalneZo.Desktop.Views.HomeView);
    }

    [AvaloniaFact]
    public async Task F11_toggles_full_screen()
    {
        var window = await StartAsync();

        window.KeyRelease(Key.F11, RawInputModifiers.None, PhysicalKey.F11, null);
        Assert.Equal(WindowState.FullScreen, window.WindowState);
        window.KeyRelease(Key.F11, RawInputModifiers.None, PhysicalKey.F11, null);
        Assert.Equal(WindowState.Normal, window.WindowState);
    }

    [AvaloniaFact]
    public async Task Alerts_and_toasts_show_over_the_page()
    {
        var window = await StartAsync();
        var dialogs = window.Shell().Dialogs;

        _ = dialogs.ToastAsync("A toast");
        _ = dialogs.AlertAsync("Title", "An alert");

        await UntilAsync(() => Shows(window, "A toast") && Shows(window, "An alert"));
        dialogs.AcceptCommand.Execute(null);
        await UntilAsync(() => !Shows(window, "An alert"));
    }

    [AvaloniaFact]
    public async Task Arabic_mirrors_the_window()
    {
        var window = await StartAsync();
        Assert.Equal(FlowDirection.LeftToRight, window.FlowDirection);
        var me = App.Services.GetRequiredService<MeViewModel>();
        await me.OnAppearingAsync();

        try
        {
            me.SelectedLanguage = me.LanguageItems.Single(l => l.Code == "ar");
            window = await StartAsync(restart: true);

            Assert.Equal(FlowDirection.RightToLeft, window.FlowDirection);
            Assert.Equal("ar", System.Globalization.CultureInfo.DefaultThreadCurrentCulture?.Name);
        }
        finally
        {
            await App.Services.GetRequiredService<SettingsStore>().Save(LanguageChoice.Key, string.Empty);
            Loc.Use(Loc.Languages[0]);
        }
    }

    [AvaloniaFact]
    public async Task Every_route_opens_its_view_and_view_model_without_binding_errors()
    {
        var window = await StartAsync();
        var nav = window.Nav();
        var routes = ((System.Collections.IDictionary)typeof(ScreenRegistry)
            .GetField("Screens", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!).Keys.Cast<string>().ToList();
        var errors = new BindingErrors();
        Logger.Sink = errors;

        try
        {
            foreach (var route in routes.Where(r => r != ScreenRegistry.Startup))
            {
                await nav.ShowModalAsync(route);
                window.UpdateLayout();
                var (view, viewModel) = ScreenRegistry.For(route);
                Assert.IsType(view, nav.Modal);
                Assert.IsType(viewModel, nav.Modal!.DataContext);
                await Task.Delay(50);
                await nav.CloseModalsAsync();
            }
        }
        finally
        {
            Logger.Sink = null;
        }

        Assert.Empty(errors.Messages);
    }

    private sealed class BindingErrors : ILogSink
    {
        public List<string> Messages { get; } = [];

        public bool IsEnabled(LogEventLevel level, string area) => level >= LogEventLevel.Warning && area == LogArea.Binding;

        public void Log(LogEventLevel level, string area, object? source, string messageTemplate) =>
            Log(level, area, source, messageTemplate, []);

        public void Log(LogEventLevel level, string area, object? source, string messageTemplate, params object?[] propertyValues)
        {
            if (IsEnabled(level, area))
                Messages.Add($"{source}: {string.Join(" | ", propertyValues)}");
        }
    }
}

internal static class WindowShell
{
    public static MainWindowViewModel Shell(this MainWindow window) => (MainWindowViewModel)window.DataContext!;

    public static DesktopNavigator Nav(this MainWindow window) => window.Shell().Navigator;
}
