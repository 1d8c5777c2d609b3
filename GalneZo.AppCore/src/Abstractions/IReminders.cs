using System;
using System.Threading.Tasks;

namespace GalneZo.AppCore.Abstractions;

/// <summary>The platform's daily practice reminder. App.cs can not
/// reach <c>UNUserNotificationCenter</c> or <c>NotificationChannel</c> itself. Defaults
/// make it a safe no-op, so a platform without the capability, or with it switched off,
/// behaves exactly as it did before.</summary>
public interface IReminders
{
    /// <summary>True where the capability is built in. Lets App.cs report "not available on
    /// this platform" honestly rather than silently doing nothing.</summary>
    bool IsSupported => true;

    /// <summary>Asks the platform to allow notifications. Android 13 and later ask once,
    /// then never again, so a second call returns the answer already given.</summary>
    Task<bool> RequestPermissionAsync();

    /// <summary>Schedules a reminder to repeat at <paramref name="timeOfDay"/>, in the
    /// device's own clock.</summary>
    void ScheduleDaily(TimeSpan timeOfDay);

    /// <summary>Lets today's reminder through without turning the reminder off. The next
    /// one, tomorrow, comes on its own time as usual.</summary>
    void SkipToday();

    void Cancel();

    /// <summary>Records what the reminder says. Always safe to call, even when the
    /// platform shows nothing, so a caller need not ask whether it did.</summary>
    void SetMessage(string? title, string? text = null, string? link = null) { }
}

/// <summary>Where the capability is absent, or has not been made yet.</summary>
public sealed class NoReminders : IReminders
{
    /// <summary>
    /// Overrides the interface default of true, so callers can report the capability as missing
    /// rather than quietly doing nothing.
    /// </summary>
    public bool IsSupported => false;
    /// <summary>
    /// Reports permission as refused without asking the platform.
    /// </summary>
    public Task<bool> RequestPermissionAsync() => Task.FromResult(false);
    /// <summary>
    /// Every scheduling call is dropped, so SkipToday and Cancel have nothing to act on here.
    /// </summary>
    public void ScheduleDaily(TimeSpan timeOfDay) { }
    public void SkipToday() { }
    public void Cancel() { }
}
