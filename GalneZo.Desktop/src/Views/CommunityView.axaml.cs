/*
 * Avalonia user control that builds its layout from paired XAML markup on construction.
 */
#nullable disable
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace GalneZo.Desktop.Views;

public partial class CommunityView : UserControl
{
    public CommunityView()
    {
        InitializeComponent(true);
    }
}
