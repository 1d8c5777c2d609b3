using System.ComponentModel;
using System.Threading.Tasks;
using Avalonia.Controls;
using GalneZo.Desktop.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace GalneZo.Desktop;

/// <summary>The window shell's state: which top-level section is selected, plus the
/// Back and Escape paths that walk back one screen.</summary>
public sealed partial class MainWindowViewModel : ObservableObject, IAsyncDisposable
{
    public MainWindowViewModel(DesktopNavigator navigator, Dialogs dialogs)
    {
        Navigator = navigator;
        Dialogs = dialogs;
        // Section changes arrive through this handler; without it the four Is* flags would never
        // notify the view.
        navigator.PropertyChanged += OnNavigatorChanged;
    }

    public DesktopNavigator Navigator { get; }

    /// <summary>The app-wide alert sheet; while it is open, Esc closes it before
    /// anything else (see <see cref="EscapeAsync"/>).</summary>
    public Dialogs Dialogs { get; }

    /// <summary>
    /// These are exact, case-sensitive matches, so any section outside these four leaves all flags
    /// false.
    /// </summary>
    public bool IsHome => Navigator.Section == "home";
    public bool IsExams => Navigator.Section == "exams";
    public bool IsResults => Navigator.Section == "results";
    public bool IsMe => Navigator.Section == "me";

    [RelayCommand]
    private Task Select(string section) => Navigator.SelectSectionAsync(section);

    [RelayCommand]
    private Task Back() => Navigator.BackRequestedAsync();

    /// <summary>Esc — the standard desktop "dismiss the top-most thing open" path:
    /// an open alert (or sheet) closes first; otherwise Esc walks back one screen,
    /// the same as the on-screen arrow.</summary>
    public Task EscapeAsync()
    {
        if (Dialogs.IsOpen)
        {
            // The dialog consumes this Esc press, so the same press never also navigates back.
            Dialogs.CancelCommand.Execute(null);
            return Task.CompletedTask;
        }
        return Navigator.BackRequestedAsync();
    }

    /// <summary>F11: full screen, or back to a normal window from it.</summary>
    public WindowState ToggleFullscreen(WindowState state) =>
        state == WindowState.FullScreen ? WindowState.Normal : WindowState.FullScreen;

    public ValueTask DisposeAsync()
    {
        Navigator.PropertyChanged -= OnNavigatorChanged;
        return ValueTask.CompletedTask;
    }

    private void OnNavigatorChanged(object? sender, PropertyChangedEventArgs e)
    {
        // The flags are computed from Section, so they must raise their own change notifications
        // here; other navigator properties are ignored.
        if (e.PropertyName == nameof(Navigator.Section))
        {
            OnPropertyChanged(nameof(IsHome));
            OnPropertyChanged(nameof(IsExams));
            OnPropertyChanged(nameof(IsResults));
            OnPropertyChanged(nameof(IsMe));
        }
    }
}
