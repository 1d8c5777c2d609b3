/*
 * Avalonia user control whose constructor only loads its XAML-defined content.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;

namespace GalneZo.Desktop.Views;

public partial class RankingView : UserControl
{
    public RankingView()
    {
        // Without this call, none of the paired markup is loaded.
        InitializeComponent();
    }
}
