/*
 * Drives the sign-in wall, offering hosted B2C sign-in, password reset, an email modal, dismissal,
 * and links to terms and privacy. ApplyParameters records where the user came from. RunSignInAsync
 * is the shared path for every sign-in attempt, including the email modal's. It refuses to run
 * offline and runs the supplied call through RunAsync. On success it syncs the exam catalog and
 * then, in ContinueAsync, closes modals and navigates back to the originating tab or gated modal.
 */
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Services;
using GalneZo.Client.Services.Interface.ProcessService;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Diagnostics.CodeAnalysis;
namespace GalneZo.AppCore.ViewModels;

/// <summary>The sign-in wall.</summary>
public sealed partial class SignInViewModel : ViewModelBase
{
    private readonly SessionService _session;
    private readonly ExamCatalog _catalog;
    private readonly INavigator _nav;
    private readonly IDialogService _dialogs;
    private readonly IPlatformInfo _platform;
    private readonly IAppSettingGeneratorService _settings;

    public SignInViewModel(SessionService session, ExamCatalog catalog,
        INavigator nav, IDialogService dialogs, IPlatformInfo platform, IAppSettingGeneratorService settings)
    {
        _session = session;
        _catalog = catalog;
        _nav = nav;
        _dialogs = dialogs;
        _platform = platform;
        _settings = settings;
    }

    /// <summary>
    /// Stays null until ApplyParameters receives a dictionary under "returnParameters";
    /// ContinueAsync reads it to rebuild a gated modal's route.
    /// </summary>
    private IReadOnlyDictionary<string, object>? _returnParameters;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasContinueTo))]
    public partial string? ContinueTo { get; set; }

    /// <summary>
    /// Drives whether the view shows what the user will continue to after signing in.
    /// </summary>
    public bool HasContinueTo => !string.IsNullOrEmpty(ContinueTo);

    /// <summary>
    /// Used when no "returnRoute" string was passed; "home" is what ContinueAsync checks against
    /// Routes.Tabs.
    /// </summary>
    private string _returnRoute = "home";

    // A gated tab passes its route as returnRoute. A gated modal also passes
    // returnParameters with an "open" key, so the stack it was returning
    // into can be restored.
    public override void ApplyParameters(IReadOnlyDictionary<string, object> parameters)
    {
        // A missing or non-string value leaves the previous route in place rather than resetting
        // it.
        if (parameters.TryGetValue("returnRoute", out var route) && route is string r)
            _returnRoute = r;

        if (parameters.TryGetValue("returnParameters", out var rp)
            && rp is IReadOnlyDictionary<string, object> returnParameters)
        {
            _returnParameters = returnParameters;
            // A missing or non-string "title" clears ContinueTo, but ContinueTo is untouched when
            // no returnParameters dictionary arrives at all.
            ContinueTo = returnParameters.TryGetValue("title", out var t)
                ? t as string : null;
        }
    }

    // The B2C hosted flow is the real sign-in.
    [RelayCommand]
    private Task SignInAsync()
        => RunSignInAsync(() => _session.SignInWithB2CAsync());

    /// <summary>Triggers the B2C hosted user flow straight to its password-reset
    /// page — what the "Forgot password?" link does.</summary>
    [RelayCommand]
    private Task ResetPasswordAsync()
        => RunSignInAsync(() => _session.ResetPasswordWithB2CAsync());

    /// <summary>
    /// Forwards the current return state so the email modal's own flow can land in the same place;
    /// an empty dictionary stands in for null so the parameter is always a dictionary.
    /// </summary>
    [RelayCommand]
    private Task EmailSignInAsync()
        => _nav.ShowModalAsync("signin-email", new Dictionary<string, object>
        {
            ["returnRoute"] = _returnRoute,
            ["returnParameters"] = _returnParameters ?? new Dictionary<string, object>(),
        });

    [RelayCommand]
    private Task NotNowAsync() => _nav.CloseModalsAsync();
    [RelayCommand]
    private Task OpenTermsAsync() => _platform.OpenBrowserAsync(new(_settings.GenerateAppSetting().TermsLink));

    [RelayCommand]
    private Task OpenPrivacyAsync() => _platform.OpenBrowserAsync(new(_settings.GenerateAppSetting().PrivacyLink));

    internal async Task RunSignInAsync(Func<Task<SignInResult>> signIn)
    {
        // Checked before the sign-in delegate is created or run, so no network call is attempted
        // while offline.
        if (!_platform.IsOnline)
        {
            await _dialogs.AlertAsync(Loc.T("You're offline"),
                Loc.T("Signing in needs an internet connection."), "OK");
            return;
        }
        SignInResult? result = null;
        // result is assigned only if the delegate completes inside RunAsync; if it never does,
        // result stays null and the early return skips all outcome handling.
        await RunAsync(async () => result = await signIn());
        if (result is null) return;

        switch (result.Outcome)
        {
            case SignInOutcome.SignedIn:
                // Awaited before ContinueAsync so the catalog reflects the signed-in user before
                // the user is sent on.
                await _catalog.SyncPreparingForAsync();
                await ContinueAsync();
                break;
            // A user-cancelled flow ends quietly without an alert.
            case SignInOutcome.Cancelled:
                break;
            // Any other outcome shows the service's message, falling back to a localized generic
            // failure text when Message is null.
            default:
                await _dialogs.AlertAsync("Sign-in",
                    result.Message ?? Loc.T("Sign-in failed. Please try again."), "OK");
                break;
        }
    }

    // Close the sign-in modal first, then re-enter the originating tab, or
    // restore the stack of the gated modal that opened it.
    private async Task ContinueAsync()
    {
        await _nav.CloseModalsAsync();

        // A tab route wins over returnParameters. If the route is not a tab and there is no "open"
        // key, only the modals close.
        if (Routes.Tabs.Contains(_returnRoute))
        {
            await _nav.GoToTabAsync(_returnRoute);
        }
        else if (_returnParameters is { } rp && rp.ContainsKey("open"))
        {
            // Only the "open" marker is dropped. For example, {open: true, id: 5} becomes {id: 5}
            // for _returnRoute.
            await _nav.GoToAsync(_returnRoute,
                rp.Where(p => p.Key != "open").ToDictionary(p => p.Key, p => p.Value));
        }
    }
}
