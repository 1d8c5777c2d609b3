/*
 * Headless UI tests of the desktop shell. A test app builder points the real App at a new temp
 * data folder and at a Core API address that is never reached, then runs it under a desktop
 * lifetime that ends only on an explicit shutdown. Each test starts the app through RunningApp and
 * drives MainWindow by clicks, key events or navigator calls, then waits with UntilAsync for the
 * UI to settle before it asserts. WindowShell's extensions reach the window's MainWindowViewModel
 * and navigator through DataContext. The route test swaps Avalonia's process-wide log sink for a
 * collector of binding warnings, which is one reason the tests must not run in parallel.
 */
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

[assembly: AvaloniaTestApplication(typeof(GalneZo.Tests.DesktopTestApp))]
// One App for the assembly: setting the platform up again for each test raced with work the last
// test left running, and RunningApp starts the App again for each test anyway.
[assembly: AvaloniaTestIsolation(AvaloniaTestIsolationLevel.PerAssembly)]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalneZo.Tests;

/// <summary>The real App on the headless platform, its data in a temp folder; RunningApp starts it again for each test.</summary>
public static class DesktopTestApp
{
    public static AppBuilder BuildAvaloniaApp()
    {
        // Each call makes its own new temp subdirectory and sets the environment variable to it,
        // so data from an earlier run never reaches the App built here.
        Environment.SetEnvironmentVariable("MINOVO_DESKTOP_DATA", Directory.CreateTempSubdirectory("talvetra-tests").FullName);
        // The App's own start at setup, before any test's stand-in, reaches no Core API.
        Environment.SetEnvironmentVariable("MINOVO_API_URL", "http://127.0.0.1:9/");
        // UseHeadless with default options renders without a display. The private DesktopApp
        // subclass supplies the lifetime that the headless session lacks.
        return AppBuilder.Configure<DesktopApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
    }

    /// <summary>
    /// The App under the desktop lifetime, which the session doesn't give it, and which can be set only until
    /// the App registers its services. Tests close and open windows, so only an explicit call ends it.
    /// </summary>
    private sealed class DesktopApp : App
    {
        public override void RegisterServices()
        {
            // This must come before base.RegisterServices, because the lifetime can be set only
            // until services are registered. OnExplicitShutdown keeps the app alive when a test
            // closes its last window.
            ApplicationLifetime = new ClassicDesktopStyleApplicationLifetime { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            base.RegisterServices();
        }
    }
}

/// <summary>The window's own jobs, through App, MainWindow and the services App.ConfigureServices registers.</summary>
public class DesktopTests
{
    [AvaloniaFact]
    public async Task Sidebar_selects_its_section()
    {
        // await using disposes the running app when the test ends, even if an assertion throws
        // first.
        await using var app = await RunningApp.StartAsync();
        await app.Nav.GoToTabAsync("home");
        // Layout has to run before the visual tree holds the sidebar buttons that the next query
        // searches.
        app.Window.UpdateLayout();

        // Single throws unless exactly one button carries the "results" parameter, so a duplicated
        // sidebar entry fails the test too.
        var results = app.Window.GetVisualDescendants().OfType<Button>().Single(b => b.CommandParameter as string == "results");
        app.Click(results);

        await app.UntilAsync(() => app.Nav.Current is GalneZo.Desktop.Views.ResultsView);
        Assert.True(app.Window.Shell().IsResults);
    }

    [AvaloniaFact]
    public async Task Escape_closes_an_alert_before_it_goes_back()
    {
        await using var app = await RunningApp.StartAsync();
        var window = app.Window;
        await app.Nav.GoToTabAsync("home");
        await app.Nav.GoToAsync("community");
        // The alert task is left unawaited so the test can go on while the alert stays open.
        _ = window.Shell().Dialogs.AlertAsync("Title", "An alert");
        await app.UntilAsync(() => window.Shell().Dialogs.IsOpen);

        // The first Escape must only close the alert. The page is still CommunityView afterwards,
        // which shows the key did not also navigate back.
        window.KeyPress(Key.Escape, RawInputModifiers.None, PhysicalKey.Escape, null);
        await app.UntilAsync(() => !window.Shell().Dialogs.IsOpen);
        Assert.IsType<GalneZo.Desktop.Views.CommunityView>(app.Nav.Current);

        // With no alert open, the same key now goes back from community to home.
        window.KeyPress(Key.Escape, RawInputModifiers.None, PhysicalKey.Escape, null);
        await app.UntilAsync(() => app.Nav.Current is GalneZo.Desktop.Views.HomeView);
    }

    [AvaloniaFact]
    public async Task Back_arrow_walks_back()
    {
        await using var app = await RunningApp.StartAsync();
        await app.Nav.GoToTabAsync("home");
        await app.Nav.GoToAsync("community");
        app.Window.UpdateLayout();

        var community = (CommunityViewModel)app.Nav.Current!.DataContext!;
        // The back button is found by its bound command rather than by its label, so the match
        // does not depend on the language in force.
        var back = app.Nav.Current!.GetVisualDescendants().OfType<Button>().First(b => b.Command == community.BackCommand);
        app.Click(back);

        await app.UntilAsync(() => app.Nav.Current is GalneZo.Desktop.Views.HomeView);
    }

    [AvaloniaFact]
    public async Task F11_toggles_full_screen()
    {
        await using var app = await RunningApp.StartAsync();
        var window = app.Window;

        // The shortcut acts on key release, and a second release turns full screen back to Normal.
        window.KeyRelease(Key.F11, RawInputModifiers.None, PhysicalKey.F11, null);
        Assert.Equal(WindowState.FullScreen, window.WindowState);
        window.KeyRelease(Key.F11, RawInputModifiers.None, PhysicalKey.F11, null);
        Assert.Equal(WindowState.Normal, window.WindowState);
    }

    [AvaloniaFact]
    public async Task Alerts_and_toasts_show_over_the_page()
    {
        await using var app = await RunningApp.StartAsync();
        var dialogs = app.Window.Shell().Dialogs;

        // Both calls are left unawaited so the toast and the alert are on screen at the same time.
        _ = dialogs.ToastAsync("A toast");
        _ = dialogs.AlertAsync("Title", "An alert");

        await app.UntilAsync(() => app.Shows("A toast") && app.Shows("An alert"));
        // Accepting closes only the alert. The wait that follows checks that its text is gone.
        dialogs.AcceptCommand.Execute(null);
        await app.UntilAsync(() => !app.Shows("An alert"));
    }

    [AvaloniaFact]
    public async Task Arabic_mirrors_the_window()
    {
        await using var app = await RunningApp.StartAsync();
        Assert.Equal(FlowDirection.LeftToRight, app.Window.FlowDirection);
        var me = app.Get<MeViewModel>();
        // This runs first, as the page would on appearing, before the page's language list is
        // searched.
        await me.OnAppearingAsync();

        try
        {
            me.SelectedLanguage = me.LanguageItems.Single(l => l.Code == "ar");
            // keepData reuses the data folder, so the language chosen above decides the new
            // window's direction and the default thread culture.
            var again = await RunningApp.StartAsync(app.Server, keepData: true);

            Assert.Equal(FlowDirection.RightToLeft, again.Window.FlowDirection);
            Assert.Equal("ar", System.Globalization.CultureInfo.DefaultThreadCurrentCulture?.Name);
        }
        finally
        {
            // The next start empties the data folder, but the language in force is the process's.
            Loc.Use(Loc.Languages[0]);
        }
    }

    [AvaloniaFact]
    public async Task Every_route_opens_its_view_and_view_model_without_binding_errors()
    {
        await using var app = await RunningApp.StartAsync();
        var (window, nav) = (app.Window, app.Nav);
        // Routes are read by reflection from ScreenRegistry's private static Screens dictionary,
        // so a route added there is covered without editing this test.
        var routes = ((System.Collections.IDictionary)typeof(ScreenRegistry)
            .GetField("Screens", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!).Keys.Cast<string>().ToList();
        var errors = new BindingErrors();
        // Logger.Sink is global, and the finally block resets it so that later tests do not log
        // into this collector.
        Logger.Sink = errors;

        try
        {
            // The startup route is left out. Every other route is opened as a modal, checked
            // against the view and view model types ScreenRegistry.For gives, and then closed.
            foreach (var route in routes.Where(r => r != ScreenRegistry.Startup))
            {
                await nav.ShowModalAsync(route);
                window.UpdateLayout();
                var (view, viewModel) = ScreenRegistry.For(route);
                Assert.IsType(view, nav.Modal);
                Assert.IsType(viewModel, nav.Modal!.DataContext);
                // The short pause gives deferred bindings time to run and report before the modal
                // closes.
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

    /// <summary>
    /// Collects binding warnings and errors as one line per event: the source, then its property
    /// values joined by " | ".
    /// </summary>
    private sealed class BindingErrors : ILogSink
    {
        public List<string> Messages { get; } = [];

        /// <summary>
        /// Only Warning and higher levels from the Binding area are enabled. Everything else is
        /// filtered out both here and in Log.
        /// </summary>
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
    /// <summary>
    /// The cast is unchecked, so a window whose DataContext is not a MainWindowViewModel throws
    /// here.
    /// </summary>
    public static MainWindowViewModel Shell(this MainWindow window) => (MainWindowViewModel)window.DataContext!;

    public static DesktopNavigator Nav(this MainWindow window) => window.Shell().Navigator;
}
