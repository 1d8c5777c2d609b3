/*
 * Bindable dialog and toast state: generated properties hold the dialog texts and the open flag,
 * and HasTitle and HasToast refresh whenever Title or Toast changes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GalneZo.AppCore.Services;
using GalneZo.AppCore.ViewModels;

namespace GalneZo.Desktop.Services;

/// <summary>
/// Host bound to Desktop dialog and toast UI.
/// </summary>
public sealed partial class Dialogs : ObservableObject, IDialogs
{
    [ObservableProperty] bool isOpen;
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasTitle))]
    string? title;
    [ObservableProperty] string? message;
    [ObservableProperty] string? cancelText;
    [ObservableProperty] bool hasCancel;
    [ObservableProperty] string? acceptText;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasToast))]
    string? toast;

    public bool HasTitle => !string.IsNullOrEmpty(Title);

    public bool HasToast => !string.IsNullOrEmpty(Toast);

    /// <summary>
    /// Generates CancelCommand; like AcceptCommand below, it only closes the dialog by clearing
    /// IsOpen.
    /// </summary>
    [RelayCommand]
    void Cancel()
    {
        IsOpen = false;
    }

    [RelayCommand]
    void Accept()
    {
        IsOpen = false;
    }
}
