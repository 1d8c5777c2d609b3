using GalneZo.AppCore.Localization;
using CommunityToolkit.Mvvm.ComponentModel;

namespace GalneZo.AppCore.ViewModels;

/// <summary>
/// Common state and lifecycle for every page, so each view model only says
/// what it does — not how it reports that it's loading or has failed.
/// </summary>
public abstract partial class ViewModelBase : ObservableObject
{
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsNotBusy))]
    public partial bool IsBusy { get; set; }

    public bool IsNotBusy => !IsBusy;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasError))]
    public partial string? ErrorMessage { get; set; }

    public bool HasError => !string.IsNullOrEmpty(ErrorMessage);

    /// <summary>Load on the way to the screen.</summary>
    public virtual Task OnAppearingAsync() => Task.CompletedTask;

    /// <summary>Tidy up on the way back.</summary>
    public virtual Task OnDisappearingAsync() => Task.CompletedTask;

    /// <summary>
    /// Android's back button. Returning false lets the shell handle it —
    /// leaving a screen, stopping a session — while true claims it.
    /// </summary>
    public virtual bool HandleBack() => false;

    public virtual void ApplyParameters(IReadOnlyDictionary<string, object> parameters)
    {
    }

    /// <summary>
    /// Guard a piece of work with the busy flag and a friendly failure
    /// message, so no page forgets either.
    /// </summary>
    protected async Task RunAsync(Func<Task> work, string? failureMessage = null)
    {
        // A second call while busy is dropped, not queued, so its work never runs.
        if (IsBusy)
        {
            return;
        }

        IsBusy = true;
        // The old error is cleared first, so a message always belongs to the latest run.
        ErrorMessage = null;

        try
        {
            await work();
        }
        catch (Exception)
        {
            // The exception is swallowed; callers see only ErrorMessage and never a fault.
            ErrorMessage = failureMessage ?? Loc.T("Something went wrong. Please try again.");
        }
        finally
        {
            // Reset in finally, so a failure never leaves the page stuck busy.
            IsBusy = false;
        }
    }
}
