/*
 * Avalonia user control whose constructor just loads its XAML layout.
 */
using Avalonia.Controls;

namespace GalneZo.Desktop.Views;

public partial class ReadinessView : UserControl
{
    public ReadinessView()
    {
        // Builds the child controls declared in the paired markup.
        InitializeComponent();
    }
}
