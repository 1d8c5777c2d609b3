using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace GalneZo.Desktop.Views;

/// <summary>
/// Placeholder for screens that are not available on desktop yet.
/// </summary>
public partial class PendingView : UserControl
{
    /// <summary>
    /// Loads the paired markup; without this call the view renders empty.
    /// </summary>
    public PendingView() => InitializeComponent();
}
