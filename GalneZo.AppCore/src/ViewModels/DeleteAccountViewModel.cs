/*
 * Confirms account deletion with a code sent by email. The Delete command stays disabled until the
 * trimmed code has at least four characters. When it runs, it sends the numeric user id and the
 * encrypted code to the user-management API. Only a response code of "00" counts as success. After
 * that, local questions are forgotten, the session is signed out, an alert is shown and the app
 * goes to the home tab. Any other result shows a fixed message, and RunAsync is given a separate
 * message for when the service can't be reached. Cancel just closes the modals.
 */
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Exam;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Services;

using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using System.Threading.Tasks;

namespace GalneZo.AppCore.ViewModels;

/// <summary>
/// Apple 5.1.1(v): account deletion must finish where it started. If the
/// start were in a phone browser, storage access and cookies would cross
/// origins and the flow would silently fail.
/// </summary>
public sealed partial class DeleteAccountViewModel : ViewModelBase
{
    private readonly ExamEngine _engine;
    private readonly SessionService _session;
    private readonly IUserManagementCoreApiService _users;
    private readonly IClientCryptoGraphy _crypto;
    private readonly IAppSettingGeneratorService _settings;
    private readonly INavigator _nav;
    private readonly IDialogService _dialogs;

    public DeleteAccountViewModel(ExamEngine engine, SessionService session, IUserManagementCoreApiService users, IClientCryptoGraphy crypto,
        IAppSettingGeneratorService settings, INavigator nav, IDialogService dialogs)
    {
        _engine = engine;
        _session = session;
        _users = users;
        _crypto = crypto;
        _settings = settings;
        _nav = nav;
        _dialogs = dialogs;
    }

    /// <summary>
    /// A change to Code makes DeleteCommand check CanDelete again, so the button turns on and off
    /// as the user types.
    /// </summary>
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(DeleteCommand))] private string _code = string.Empty;

    public string EmailText
    {
        get
        {
            var user = _session.User;
            return user is null || user.Email.Length == 0
                ? Loc.T("We've emailed you a code. It works for an hour - check Spam or Junk too.")
                : Loc.F("We've emailed a code to {0}. It works for an hour - check Spam or Junk too.", user.Email);
        }
    }

    /// <summary>
    /// Inner spaces count: " 12 3 " trims to "12 3", which has length 4 and enables Delete, but
    /// "123" does not.
    /// </summary>
    private bool CanDelete() => Code.Trim().Length >= 4;

    [RelayCommand(CanExecute = nameof(CanDelete))]
    private Task DeleteAsync() => RunAsync(async () =>
    {
        // UserId is held as a string, so a value that doesn't parse as an int is treated the same
        // as having no session.
        if (_session.User is null || !int.TryParse(_session.User.UserId, out var userId))
        {
            ErrorMessage = Loc.T("Please sign in again, then start from Me › Delete account.");
            return;
        }

        var result = await _users.ConfirmDeleteAccount(new ConfirmDeleteAccountViewModel
        {
            UserId = userId,
            Code = _crypto.EncryptString(Code.Trim(), _settings.GenerateAppSetting()),
        });

        // A null result also lands here, because null?.ResponseCode is null and so is not "00".
        if (result?.ResponseCode != "00")
        {
            // Wrong, stale, or since-superseded code. Say so plainly; don't
            // hand back a server message.
            ErrorMessage = Loc.T("That code didn't work. Check it, or go back and ask for a new one (codes last an hour).");
            return;
        }

        // The account has just been erased; the questions left on this
        // phone go too.
        await _engine.ForgetAllAsync();
        await _session.SignOutAsync();

        await _dialogs.AlertAsync(Loc.T("Account deleted"), Loc.T("Your account and everything in it has been deleted. Thank you for practising with Minovo - you're welcome back any time."), "OK");
        await _nav.GoToTabAsync("home");
    }, failureMessage: Loc.T("We couldn't reach Minovo. Check your connection and try again."));

    [RelayCommand]
    private Task CancelAsync() => _nav.CloseModalsAsync();
}
