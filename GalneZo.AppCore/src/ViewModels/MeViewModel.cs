using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Exam;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Services;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.MauiServices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace GalneZo.AppCore.ViewModels;

/// <summary>Me tab - account details, the plan and its benefits, theme, version and the links a store asks for.</summary>
public sealed partial class MeViewModel : ViewModelBase
{
    /// <summary>The address that answers feedback.</summary>
    public const string SupportEmail = "support@studyhub.example";

    public static readonly Uri PrivacyUrl = new("https://studyhub.example/home/PRIVACY.html");
    public static readonly Uri TermsUrl = new("https://studyhub.example/home/terms.html");

    private readonly SessionService _session;
    private readonly PlanService _plans;
    private readonly IUserManagementCoreApiService _users;
    private readonly INavigator _nav;
    private readonly IDialogService _dialogs;
    private readonly IPlatformInfo _platform;
    private readonly IAppearance _appearance;
    private readonly ExamEngine _engine;
    private readonly FeatureFlags? _features;
    private readonly IMauiSettingsService? _settings;
    private bool _loadingLanguage;   // so loading the saved value does not read as the person picking one
    private readonly ExamCatalog? _catalog;
    private readonly ReminderSettings? _reminderSettings;
    private bool _loadingReminders;

    /// <param name="reminders">
    /// Optional, so the shell can register the view-model (and the tests can construct it) without a
    /// notifications shim in every host. With none, the reminders section simply never appears.
    /// </param>
    public MeViewModel(SessionService session, PlanService plans, IUserManagementCoreApiService users,
                       INavigator nav, IDialogService dialogs, IPlatformInfo platform, IAppearance appearance,
                       ExamEngine engine, ReminderSettings? reminders = null,
                       FeatureFlags? features = null, IMauiSettingsService? settings = null,
                       ExamCatalog? catalog = null)
    {
        _catalog = catalog;
        _settings = settings;
        _features = features;
        _reminderSettings = reminders;
        _engine = engine;
        _session = session;
        _plans = plans;
        _users = users;
        _nav = nav;
        _dialogs = dialogs;
        _platform = platform;
        _appearance = appearance;
        // Starts from the current appearance so the right radio is checked before any pick.
        Theme = appearance.Current;
    }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsGuest))] private bool _isSignedIn;

    /// <summary>
    /// "America/New_York" shows as "America/New York".
    /// </summary>
    public string TimeZoneText => TimeZoneInfo.Local.Id.Replace('_', ' ');
    public string TimeZoneDescription => Loc.F("Time zone, {0}, from this phone", TimeZoneText);

    [RelayCommand] private Task OpenProgressAsync()     => _nav.GoToAsync("progress");
    [RelayCommand] private Task OpenLeaderboardAsync()  => _nav.GoToAsync("leaderboard");
    [RelayCommand] private Task OpenInviteAsync()       => _nav.GoToAsync("invite");
    public bool IsGuest => !IsSignedIn;

    [ObservableProperty] private string _name = string.Empty;
    [ObservableProperty] private string _email = string.Empty;
    [ObservableProperty] private string _initials = string.Empty;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasJoined))] private string _joinedText = string.Empty;
    public bool HasJoined => JoinedText.Length > 0;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(PlanDescription))] private string _planText = Loc.T("Free");
    public string PlanDescription => Loc.F("Plan: {0}", PlanText);
    [ObservableProperty] private string _planSubText = Loc.T("See what a plan opens");

    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsSystemTheme), nameof(IsLightTheme), nameof(IsDarkTheme))]
    private ThemeChoice _theme;

    public bool IsSystemTheme => Theme == ThemeChoice.System;
    public bool IsLightTheme => Theme == ThemeChoice.Light;
    public bool IsDarkTheme => Theme == ThemeChoice.Dark;

    public string VersionText => Loc.F("Minovo Examination {0}", _platform.AppVersion);

    [ObservableProperty] private bool _showLeaderboard = true;
    [ObservableProperty] private bool _showInvites = true;
    [ObservableProperty] private bool _showOffline = true;

    [RelayCommand] private Task OpenOfflineAsync() => _nav.GoToAsync("offline-papers");

    /// <summary>The reminders row is only worth showing on a host that can post a notification - otherwise a switch that does nothing.</summary>
    [ObservableProperty] private bool _hasReminders;

    /// <summary>The languages the person can pick. Index 0 is always "the phone's own language".</summary>
    public IReadOnlyList<LanguageItem> LanguageItems { get; } =
        new[] { new LanguageItem(string.Empty, Loc.T("Phone's language")) }
            .Concat(Loc.Languages.Select(l => new LanguageItem(l.Code, l.NativeName)))
            .ToList();

    /// <summary>A language in its own words, with the code it is saved as. The code is what `app.language` actually holds.</summary>
    public sealed record LanguageItem(string Code, string Name);

    [ObservableProperty] private LanguageItem? _selectedLanguage;

    private async Task LoadLanguageAsync()
    {
        _loadingLanguage = true;   // so restoring the saved language does not ask to reopen the app
        try
        {
            var saved = await _settings!.Get<string?>(LanguageChoice.Key, string.Empty);
            var picked = saved ?? string.Empty;
            // A saved code that no longer matches any item falls back to index 0, the phone's
            // language. An empty or null code matches index 0 directly.
            SelectedLanguage = LanguageItems.FirstOrDefault(l => l.Code == picked) ?? LanguageItems[0];
        }
        finally { _loadingLanguage = false; }
    }

    /// <summary>
    /// Saves the pick. The new language comes with the process - the MAUI host has no code hook into that
    /// beyond this preference - so the person is told to reopen the app rather than seeing half of it change.
    /// </summary>
    partial void OnSelectedLanguageChanged(LanguageItem? value)
    {
        // Nothing is saved and no alert is shown while a saved value is being restored, or when
        // there is no settings service.
        if (_loadingLanguage || value is null || _settings is null) return;
        _ = SaveLanguageAsync(value);
    }

    private async Task SaveLanguageAsync(LanguageItem value)
    {
        await _settings!.Save(LanguageChoice.Key, value.Code);
        await _dialogs.AlertAsync(Loc.T("Language"), Loc.T("Close and reopen the app to see it in the new language."), "OK");
    }

    public override async Task OnAppearingAsync()
    {
        // With no settings service the language is never loaded, and SelectedLanguage stays null.
        if (_settings is not null) await LoadLanguageAsync();
        // With no feature flags every section shows. Reminders also need a ReminderSettings, or
        // the switch would do nothing.
        ShowLeaderboard = _features?.IsOn("leaderboards") ?? true;
        ShowInvites = _features?.IsOn("invites") ?? true;
        ShowOffline = _features?.IsOn("offline-papers") ?? true;
        HasReminders = _reminderSettings is not null && (_features?.IsOn("reminders") ?? true);
        await LoadRemindersAsync();
        await LoadMyExamAsync();
        await LoadAsync();
    }

    /// <summary>Choosing an exam only makes sense for a caller with a catalog - the rows are hidden for the rest.</summary>
    public bool ShowMyExam => _catalog is not null;

    /// <summary>The exam that "on your mind" chips start from - blank while nothing is chosen yet.</summary>
    [ObservableProperty] private string _myExamText = string.Empty;

    private async Task LoadMyExamAsync()
    {
        if (_catalog is null) return;
        // The fallback is set first, so a catalog error, nothing saved, or a saved id not in the
        // list all leave "Not chosen yet".
        MyExamText = Loc.T("Not chosen yet");
        try
        {
            var saved = await _catalog.GetLocalPreparingForAsync();
            if (saved is not null)
            {
                // Only bodies returned with includeAll false are matched. A saved id outside them
                // keeps the fallback.
                var body = (await _catalog.GetBodiesAsync(false)).FirstOrDefault(b => b.Id == saved.Value);
                if (body is not null) MyExamText = body.Name;
            }
        }
        catch (Exception) { /* the row just keeps its fallback word */ }
    }

    [RelayCommand]
    private Task ChangeMyExamAsync() => _nav.GoToTabAsync("exams");

    /// <summary>The switch itself - the time stays put when it is turned off, so switching back on is one tap.</summary>
    [ObservableProperty] private bool _reminderOn;

    /// <summary>The default time, until the person picks otherwise.</summary>
    [ObservableProperty] private TimeSpan _reminderTime = ReminderSettings.DefaultTime;

    /// <summary>
    /// Also runs when <see cref="OnAppearingAsync"/> puts the saved values back - the guard is what stops that
    /// from reading as the person switching their reminder off and asking the host for it all over again.
    /// </summary>
    partial void OnReminderOnChanged(bool value)
    {
        // Both directions go through ApplyReminderAsync, which reads the current switch to choose
        // between turning on and turning off.
        if (!_loadingReminders) _ = ApplyReminderAsync();
    }

    partial void OnReminderTimeChanged(TimeSpan value)
    {
        // A new time while the switch is off is only kept. ApplyReminderAsync reads ReminderTime
        // when the switch next goes on.
        if (!_loadingReminders && ReminderOn) _ = ApplyReminderAsync();
    }

    private async Task LoadRemindersAsync()
    {
        if (_reminderSettings is null) return;
        _loadingReminders = true;
        try
        {
            // Both values are set inside the guard, so putting back a saved "on" does not schedule
            // the reminder again.
            var (on, time) = await _reminderSettings.GetAsync();
            ReminderOn = on;
            ReminderTime = time;
        }
        finally { _loadingReminders = false; }
    }

    private async Task ApplyReminderAsync()
    {
        if (_reminderSettings is null) return;
        if (!ReminderOn)
        {
            await _reminderSettings.TurnOffAsync();
            return;
        }
        // A false result means the reminder did not go on, so the person is told where to allow
        // notifications and the switch is put back to off to match - after the alert, as the
        // switch that turned it on ignores a change made while it is still setting the value.
        if (!await _reminderSettings.TurnOnAsync(ReminderTime))
        {
            await _dialogs.AlertAsync(Loc.T("Reminders are off"),
                Loc.T("Notifications are turned off for Minovo Examination. You can allow them in your phone's settings."),
                "OK");
            // Without the guard, setting the switch back would run ApplyReminderAsync again and
            // call TurnOffAsync on a reminder that never started.
            _loadingReminders = true;   // putting the switch back does not ask again
            ReminderOn = false;
            _loadingReminders = false;
        }
    }

    private async Task LoadAsync()
    {
        var user = _session.User;
        IsSignedIn = user is not null;

        if (user is null)
        {
            // Every field is cleared so nothing from a signed-out account stays on screen when the
            // tab reappears.
            Name = Email = Initials = JoinedText = string.Empty;
            PlanText = Loc.T("Free");
            PlanSubText = Loc.T("See what a plan opens");
            return;
        }

        // A blank UserName falls back to Email, so Name is never empty for a signed-in user.
        Name = string.IsNullOrWhiteSpace(user.UserName) ? user.Email : user.UserName!;
        Email = user.Email;
        // Name may be the email, which is why InitialsOf also splits on '@', '.' and '_'.
        Initials = InitialsOf(Name);

        var plan = await _plans.GetCurrentAsync();
        PlanText = plan?.Name ?? Loc.T("Free");
        // Plans paid through Google Play show their expiry as a renewal. Any other plan shows it
        // as an end date.
        PlanSubText = plan is null
            ? Loc.T("See what a plan opens")
            : plan.PaidOnGooglePlay ? Loc.F("Renews {0}", Day(plan.ExpiryUtc))
                                    : Loc.F("Until {0}", Day(plan.ExpiryUtc));

        // The "member since" line rests on a date the local entity does not carry - fetch it again when there is a network.
        try
        {
            var response = await _users.GetUserDetails();
            // Only response code "00" counts as success. The string is read with invariant culture
            // and treated as UTC, and the result comes back in local time, so the month shown is
            // the local one. A missing or unreadable date hides the line through HasJoined.
            JoinedText = response?.ResponseCode == "00" && DateTime.TryParse(
                response.Response?.JoinedOn, CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal, out var joined)
                ? Loc.F("Member since {0:MMMM yyyy}", joined)
                : string.Empty;
        }
        catch (Exception) { JoinedText = string.Empty; }
    }

    [RelayCommand] private Task SignInAsync()     => _nav.ShowModalAsync("signin", new Dictionary<string, object?> { ["returnRoute"] = "me" });
    [RelayCommand] private Task OpenPlansAsync()  => _nav.GoToAsync("plans");

    [RelayCommand] private Task OpenCommunityAsync() => _nav.GoToAsync("community");
    [RelayCommand] private Task OpenCompetitionsAsync() => _nav.GoToAsync("competitions");
    [RelayCommand] private Task OpenResultsAsync() => _nav.GoToTabAsync("results");
    /// <summary>
    /// Theme is set first so the three radio flags update, then the choice is handed to the
    /// appearance service.
    /// </summary>
    [RelayCommand] private void PickTheme(ThemeChoice choice) { Theme = choice; _appearance.Set(choice); }

    [RelayCommand]
    private Task EditProfileAsync() => RunAsync(async () =>
    {
        var outcome = await _session.EditProfileWithB2CAsync();
        // It has saved, whatever the read afterwards said - telling the person it "failed" would be a lie.
        if (outcome.Outcome == SignInOutcome.Failed)
        {
            await _dialogs.AlertAsync("Profile", Loc.T("Your profile was saved, but we couldn't refresh it here. Pull down or reopen the app to see it."), "OK");
        }
        await LoadAsync();
    });

    [RelayCommand]
    private Task ChangePasswordAsync() => RunAsync(async () =>
    {
        var outcome = await _session.ResetPasswordWithB2CAsync();
        if (outcome.Succeeded) await _dialogs.ToastAsync(Loc.T("Password changed"));
        await LoadAsync();
    });

    [RelayCommand]
    private async Task SendFeedbackAsync()
    {
        // The body starts with blank lines so the person writes above the version and platform
        // footer.
        var body = $"\n\n---\n{VersionText} on {_platform.Platform}";
        if (!await _platform.ComposeEmailAsync(SupportEmail, Loc.T("Feedback on the Minovo app"), body))
        {
            await _dialogs.AlertAsync(Loc.T("Send feedback"),
                Loc.F("No email app found. Write to us at {0} - we read every message.", SupportEmail), "OK");
        }
    }

    [RelayCommand] private Task OpenPrivacyAsync() => _platform.OpenBrowserAsync(PrivacyUrl);
    [RelayCommand] private Task OpenTermsAsync()   => _platform.OpenBrowserAsync(TermsUrl);

    [RelayCommand]
    private async Task SignOutAsync()
    {
        // Unsubmitted papers are counted before asking, so the warning can say none, one or how
        // many will be removed.
        var open = (await _engine.ActiveAsync()).Count;
        var detail = Loc.T("Your results stay in your account. Sign in again any time.")
                     + (open == 0 ? string.Empty
                                  : "\n\n" + (open == 1
                                        ? Loc.T("A paper you haven't submitted will be removed from this phone.")
                                        : Loc.F("{0} papers you haven't submitted will be removed from this phone.", open)));
        if (!await _dialogs.ConfirmAsync(Loc.T("Sign out?"), detail, Loc.T("Sign out"), "Cancel")) return;

        // Unsubmitted papers are cleared only after the person confirms, and before the session
        // ends, as the warning said.
        await _engine.ForgetAllAsync();
        await _session.SignOutAsync();
        await _nav.GoToTabAsync("home");
    }

    [RelayCommand]
    private Task DeleteAccountAsync() => RunAsync(async () =>
    {
        // A guest, or a UserId that is not a whole number, returns without any message.
        if (_session.User is null || !long.TryParse(_session.User.UserId, out var userId)) return;

        // Deleting the account does not stop Google billing it - say so before the e-mail goes off.
        var plan = await _plans.GetCurrentAsync();
        // Comparing with true also covers having no plan at all.
        var extra = plan?.PaidOnGooglePlay == true
            ? Loc.T("\n\nCancel your plan in Google Play first - deleting your account does not stop Google billing you.")
            : string.Empty;

        if (!await _dialogs.ConfirmAsync(Loc.T("Delete your account?"),
                Loc.T("This removes your account, results and history for good. It can't be undone.") + extra,
                Loc.T("Email me a code"), Loc.T("Keep my account"))) return;

        var sent = await _users.DeleteAccount(new() { UserId = userId });
        // A null response counts as a failure, the same as any code other than "00".
        if (sent?.ResponseCode != "00")
        {
            await _dialogs.AlertAsync(Loc.T("Delete account"), Loc.T("We couldn't start this just now. Check your connection and try again."), "OK");
            return;
        }

        // The code is not a place to mistype - take them to the page that asks for it.
        await _nav.ShowModalAsync("delete-account");
    }, Loc.T("We couldn't start this just now. Check your connection and try again."));

    /// <summary>Two letters from a name for the avatar - first and second word, so "Jane Doe" reads JD.</summary>
    internal static string InitialsOf(string name)
    {
        // Only the first two parts count: "ann_lee" gives AL and "Mary Ann Lee" gives MA. A name
        // made only of separators gives "?".
        var parts = name.Split(new[] { ' ', '.', '_', '@' }, StringSplitOptions.RemoveEmptyEntries);
        return parts.Length switch
        {
            0 => "?",
            1 => parts[0][..1].ToUpperInvariant(),
            _ => (parts[0][..1] + parts[1][..1]).ToUpperInvariant(),
        };
    }

    /// <summary>
    /// Day, short month and year in the phone's culture.
    /// </summary>
    private static string Day(DateTime d) => d.ToString("d MMM yyyy", CultureInfo.CurrentCulture);
}
