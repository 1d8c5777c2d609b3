using System.Threading.Tasks;

namespace GalneZo.AppCore.Abstractions;

/// <summary>Message boxes, implemented over the platform's own alerts.</summary>
public interface IDialogService
{
    /// <summary>An informational message with one acknowledgement.</summary>
    Task AlertAsync(string title, string message, string ok = "OK");

    /// <summary>A question with a positive and a negative answer. True for the positive one.
    /// Dismissing the box counts as the negative answer, so a caller can treat false as
    /// "stop here" without a third case.</summary>
    Task<bool> ConfirmAsync(string title, string message, string accept, string cancel);

    /// <summary>A brief message that needs no acknowledgement.</summary>
    Task ToastAsync(string message);
}
