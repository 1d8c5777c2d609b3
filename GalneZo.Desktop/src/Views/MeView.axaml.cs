/*
 * Avalonia user control whose constructor only loads its markup-defined layout.
 */
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Media;

namespace GalneZo.Desktop.Views;

public partial class MeView : UserControl
{
    public MeView()
    {
        InitializeComponent();
    }
}
