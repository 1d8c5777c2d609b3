/*
 * Starts the Avalonia desktop app in a fixed order: it reads saved settings, applies the UI
 * culture, builds the dependency container (or takes a preset one), applies the saved theme, then
 * builds the main window and opens the startup screen. The one SettingsStore instance is shared
 * between startup and the container.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Avalonia.Themes.Fluent;
using Microsoft.Extensions.DependencyInjection;

namespace GalneZo.Desktop;

public class App : Application
{
    /// <summary>
    /// Stays null until startup assigns it; static so code outside the container can resolve
    /// services.
    /// </summary>
    public static IServiceProvider Services { get; set; } = null!;

    public override void Initialize() => AvaloniaXamlLoader.Load(this);

    public override void OnFrameworkInitializationCompleted()
    {
        // Persisted settings first, so the services built below see this user's choices.
        var settings = new GalneZo.Desktop.Services.SettingsStore();

        // Apply the saved UI culture before any view is constructed.
        GalneZo.AppCore.Localization.Loc.OnDesktop = true;
        GalneZo.AppCore.Localization.Loc.Use(
            GalneZo.AppCore.Localization.LanguageChoice.Resolve(settings.GetString(GalneZo.AppCore.Localization.LanguageChoice.Key),
                System.Globalization.CultureInfo.CurrentUICulture.Name));

        // A preset container is used as is, so ConfigureServices does not run and the
        // SettingsStore read above is not registered.
        Services = ServicesOverride ?? ConfigureServices(new ServiceCollection(), settings).BuildServiceProvider();

        // Theme follows the saved choice from launch.
        GalneZo.Desktop.Services.Appearance.Apply(Services.GetRequiredService<GalneZo.AppCore.Abstractions.IAppearance>().Current);

        // Under any other lifetime, no window is created and no deep link or navigation runs, but
        // culture, services and theme are still set.
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            // Singleton, so this is the same instance that INavigator resolves to; the view model
            // and the startup reset share it.
            var nav = Services.GetRequiredService<GalneZo.Desktop.Services.DesktopNavigator>();
            desktop.MainWindow = new MainWindow
            {
                DataContext = new MainWindowViewModel(nav, Services.GetRequiredService<GalneZo.Desktop.Services.Dialogs>()),
                // Mirror the whole chrome for RTL cultures.
                FlowDirection = GalneZo.AppCore.Localization.Loc.IsRtl ? Avalonia.Media.FlowDirection.RightToLeft : Avalonia.Media.FlowDirection.LeftToRight,
            };
            // Deep link from the OS launch runs after the shell exists.
            if (LaunchLink is { } launch)
                Services.GetRequiredService<GalneZo.AppCore.Services.DeepLinkRouter>().OpenAsync(launch);
            // Neither this call nor the deep link call is awaited, so the startup reset begins
            // while the link may still be opening.
            nav.ResetToAsync(ScreenRegistry.Startup);
        }
        base.OnFrameworkInitializationCompleted();
    }

    /// <summary>
    /// When left null, the container is built from ConfigureServices at startup.
    /// </summary>
    public static IServiceProvider ServicesOverride { get; set; } = null!;

    /// <summary>Link that launched the app; opened after the shell exists.</summary>
    public static Uri? LaunchLink { get; set; }

    /// <summary>
    /// Public and static, so a container can be built outside startup with the same registrations.
    /// </summary>
    public static IServiceCollection ConfigureServices(IServiceCollection s, GalneZo.Desktop.Services.SettingsStore settings)
    {
        GalneZo.AppCore.AppCoreServices.AddAppCore(s);
        s.AddSingleton<GalneZo.Desktop.Services.DesktopNavigator>();
        // This forwards to the concrete singleton, so the interface and the class give one shared
        // navigator; the dialogs registration below works the same way.
        s.AddSingleton<GalneZo.AppCore.Abstractions.INavigator>(sp => sp.GetRequiredService<GalneZo.Desktop.Services.DesktopNavigator>());
        s.AddSingleton<GalneZo.Desktop.Services.Dialogs>();
        s.AddSingleton<GalneZo.AppCore.Abstractions.IDialogService>(sp => sp.GetRequiredService<GalneZo.Desktop.Services.Dialogs>());
        s.AddSingleton<GalneZo.AppCore.Abstractions.IPlatformInfo, GalneZo.Desktop.Services.PlatformInfo>();
        s.AddSingleton(settings); // reuse the one SettingsStore the startup config already read
        // Registers the same settings instance again under the interface, so both lookups return
        // that one object.
        s.AddSingleton<GalneZo.Client.Services.Interface.MauiServices.IMauiSettingsService>(settings);
        s.AddSingleton<GalneZo.Client.Services.Interface.ProcessService.ISecureStorageService, GalneZo.Desktop.Services.SecureStore>();
        s.AddSingleton<GalneZo.Client.Services.Interface.MauiServices.IMauiFileStorageService, GalneZo.Desktop.Services.FileStore>();
        s.AddSingleton<GalneZo.AppCore.Abstractions.IAppearance, GalneZo.Desktop.Services.Appearance>();
        s.AddSingleton<GalneZo.AppCore.Abstractions.IShareService, GalneZo.Desktop.Services.ShareService>();
        s.AddSingleton<GalneZo.AppCore.Abstractions.ISpeechService, GalneZo.Desktop.Services.NoSpeech>();
        s.AddSingleton<GalneZo.AppCore.Abstractions.IStoreReview, GalneZo.Desktop.Services.NoStoreReview>();
        s.AddSingleton<GalneZo.AppCore.Billing.IWebCheckout, GalneZo.AppCore.Billing.PortalCheckout>();
        s.AddSingleton<GalneZo.AppCore.Abstractions.IB2CAuth, GalneZo.Desktop.Services.DesktopB2CAuth>();
        // Transient, so each resolve gets a new view model.
        s.AddTransient<PendingViewModel>();
        return s;
    }
}
