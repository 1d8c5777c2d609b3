/*
 * Avalonia user control whose constructor only loads its XAML-defined layout.
 */
using Avalonia.Controls;

namespace GalneZo.Desktop.Views;

public partial class CompetitionView : UserControl
{
    public CompetitionView()
    {
        // Builds the markup's controls; named children exist only after this.
        InitializeComponent();
    }
}
