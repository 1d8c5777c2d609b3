using System.Threading.Tasks;

namespace GalneZo.AppCore.Abstractions;

/// <summary>
/// Asks the device's storefront to show its own review prompt (Android's Play in-app review,
/// iOS's <c>SKStoreReviewController</c>) when one is available.
/// The platform decides whether the system dialog actually appears; callers treat this as
/// fire-and-forget, never surfacing an error to the user.
/// </summary>
public interface IStoreReview
{
    /// <summary>
    /// Finishing without error does not mean the prompt appeared, since the platform decides that.
    /// </summary>
    Task RequestAsync();
}
