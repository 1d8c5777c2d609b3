using Avalonia;
using Avalonia.Input.Platform;
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Localization;

namespace GalneZo.Desktop.Services;

/// <summary>
/// Desktop has no share sheet, so text is copied to the clipboard and a toast confirms it.
/// </summary>
public sealed class ShareService : IShareService
{
    private readonly IDialogService _dialogs;

    public ShareService(IDialogService dialogs) => _dialogs = dialogs;

    public async Task ShareTextAsync(string title, string text)
    {
        // Only a classic desktop lifetime with a main window offers a clipboard. Otherwise nothing
        // is copied and no toast shows.
        if (Application.Current?.ApplicationLifetime is Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime d &&
            d.MainWindow?.Clipboard is { } clipboard)
        {
            await clipboard.SetTextAsync(text);
            // The toast shows only after the copy has completed.
            await _dialogs.ToastAsync(Loc.T("Copied - paste it anywhere to share."));
        }
    }

    /// <summary>
    /// A card is shared as the given text, with its headline passed as the title.
    /// </summary>
    public Task ShareCardAsync(ShareCard card, string text) => ShareTextAsync(card.Headline, text);
}
