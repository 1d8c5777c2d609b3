/*
 * Backs a single in-window dialog and a short-lived toast with bindable state. AlertAsync and
 * ConfirmAsync fill the dialog fields on the UI thread and return a task that completes when the
 * Accept or Cancel command runs. Only one dialog is pending at a time: opening another resolves
 * the earlier one as false. A toast shows for three seconds, and a newer toast cancels the older
 * one's timer.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Localization;

namespace GalneZo.Desktop.Services;

public sealed partial class Dialogs : ObservableObject, IDialogService
{
    private TaskCompletionSource<bool>? _answer;
    private CancellationTokenSource? _toastTimer;

    [ObservableProperty] public partial bool IsOpen { get; private set; }
    [ObservableProperty] public partial string Title { get; private set; } = string.Empty;
    [ObservableProperty] public partial string Message { get; private set; } = string.Empty;
    [ObservableProperty] public partial string AcceptText { get; private set; } = string.Empty;
    [ObservableProperty] public partial string CancelText { get; private set; } = string.Empty;
    [ObservableProperty] public partial bool HasCancel { get; private set; }
    [ObservableProperty] public partial string? Toast { get; private set; }

    public bool HasTitle => !string.IsNullOrEmpty(Title);
    public bool HasToast => !string.IsNullOrEmpty(Toast);

    partial void OnTitleChanged(string value) => OnPropertyChanged(nameof(HasTitle));

    partial void OnToastChanged(string? value) => OnPropertyChanged(nameof(HasToast));

    /// <summary>
    /// An ok of exactly "OK" is replaced by its localized text. A null cancel sets HasCancel false,
    /// and the Task&lt;bool&gt; is returned as a plain Task.
    /// </summary>
    public Task AlertAsync(string title, string message, string ok = "OK") =>
        Show(title, message, ok == "OK" ? Loc.T("OK") : ok, cancel: null);

    public Task<bool> ConfirmAsync(string title, string message, string accept, string cancel) =>
        Show(title, message, accept, cancel);

    public Task ToastAsync(string message) => Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(async () =>
    {
        _toastTimer?.Cancel();
        // Each call captures its own source, so a cancelled delay skips the clear and leaves the
        // newer message showing. Only the newest toast's delay sets Toast back to null.
        var timer = _toastTimer = new CancellationTokenSource();
        Toast = message;
        try
        {
            await Task.Delay(TimeSpan.FromSeconds(3), timer.Token);
            Toast = null;
        }
        catch (TaskCanceledException)
        {
        }
    });

    [RelayCommand]
    private void Accept() => Close(accepted: true);

    [RelayCommand]
    private void Cancel() => Close(accepted: false);

    private Task<bool> Show(string title, string message, string accept, string? cancel) =>
        Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() =>
        {
            // A dialog still waiting is answered false before its fields are overwritten, so its
            // caller is not left waiting forever.
            _answer?.TrySetResult(false);
            _answer = new TaskCompletionSource<bool>();
            Title = title;
            Message = message;
            AcceptText = accept;
            CancelText = cancel ?? string.Empty;
            HasCancel = cancel is not null;
            IsOpen = true;
            return _answer.Task;
        });

    private void Close(bool accepted)
    {
        IsOpen = false;
        _answer?.TrySetResult(accepted);
        // Clearing the source makes a repeated Accept or Cancel harmless once the answer is given.
        _answer = null;
    }
}
