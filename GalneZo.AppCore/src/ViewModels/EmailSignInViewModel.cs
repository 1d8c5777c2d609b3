/*
 * Collects an email-style identity and a password and hands the actual sign-in to the
 * SignInViewModel it is given. That flow object handles the offline check, outcome handling and
 * return navigation. Navigation parameters are forwarded to the flow, which fixes where a
 * successful sign-in lands. The sign-in command is enabled only while both fields pass CanSignIn,
 * and the forgot-password link reuses the flow's reset command.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GalneZo.AppCore.Services;
namespace GalneZo.AppCore.ViewModels;

public sealed partial class EmailSignInViewModel : ViewModelBase
{
    private readonly SessionService _session;
    private readonly SignInViewModel _flow;

    public EmailSignInViewModel(SessionService session, SignInViewModel flow)
    {
        _session = session;
        _flow = flow;
    }

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SignInCommand))]
    public partial string Identity { get; set; } = string.Empty;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SignInCommand))]
    public partial string Password { get; set; } = string.Empty;

    public override void ApplyParameters(IReadOnlyDictionary<string, object> parameters)
        => _flow.ApplyParameters(parameters);

    /// <summary>
    /// Identity must contain a non-whitespace character, but Password only has to be non-empty, so
    /// a password of "   " enables the command while an identity of "   " does not.
    /// </summary>
    private bool CanSignIn() => !string.IsNullOrWhiteSpace(Identity) && !string.IsNullOrEmpty(Password);

    [RelayCommand(CanExecute = nameof(CanSignIn))]
    private Task SignInAsync()
        => _flow.RunSignInAsync(() => _session.SignInWithPasswordAsync(Identity, Password));

    [RelayCommand]
    private Task ForgotPasswordAsync() => _flow.ResetPasswordCommand.ExecuteAsync(null);
}
