using System.Threading.Tasks;

namespace GalneZo.AppCore.Abstractions;

/// <summary>Hands text and score cards to the platform's share sheet.</summary>
public interface IShareService
{
    /// <summary>
    /// Text only: no card is drawn, unlike ShareCardAsync.
    /// </summary>
    Task ShareTextAsync(string title, string text);

    /// <summary>Draws the card and hands the image to the platform's share sheet with the
    /// text alongside.</summary>
    Task ShareCardAsync(ShareCard card, string text);
}
