/*
 * Avalonia code-behind for a user control whose constructor only loads its markup-defined layout.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace GalneZo.Desktop.Views;

/// <summary>
/// Leaderboard page.
/// </summary>
public partial class LeaderboardView : UserControl
{
    public LeaderboardView()
    {
        // Builds the control tree from the paired markup before the control can be used.
        InitializeComponent();
    }
}
