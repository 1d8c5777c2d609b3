/*
 * Avalonia user control whose constructor only loads its AXAML-defined layout.
 */
using Avalonia.Controls;

namespace GalneZo.Desktop.Views;

public partial class WelcomeView : UserControl
{
    public WelcomeView()
    {
        // Builds the controls declared in the AXAML; without it the view stays empty.
        InitializeComponent();
    }
}
