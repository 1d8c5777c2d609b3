/*
 * Avalonia user control whose constructor loads its layout from the paired markup.
 */
using Avalonia.Markup.Xaml;

namespace GalneZo.Desktop.Views;

public partial class StartupView : global::Avalonia.Controls.UserControl
{
    public StartupView()
    {
        InitializeComponent();
    }
}
