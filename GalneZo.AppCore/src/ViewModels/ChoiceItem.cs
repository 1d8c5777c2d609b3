using CommunityToolkit.Mvvm.ComponentModel;

namespace GalneZo.AppCore.ViewModels;

/// <summary>One selectable choice of the question. Observable so the UI highlights the
/// selection as it changes; XAML binds to Text and ImageUrl.</summary>
public sealed partial class ChoiceItem : ObservableObject
{
    public ChoiceItem(string text, string imageUrl)
    {
        Text = text;
        ImageUrl = imageUrl;
    }

    public string Text { get; }
    public string ImageUrl { get; }
    /// <summary>
    /// A null or empty ImageUrl means no picture. ImageUrl never changes, so HasImage needs no
    /// change notification.
    /// </summary>
    public bool HasImage => !string.IsNullOrEmpty(ImageUrl);

    [ObservableProperty]
    private bool isSelected;
}
