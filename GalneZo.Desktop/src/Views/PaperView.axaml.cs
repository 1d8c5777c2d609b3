/*
 * Avalonia user control whose constructor only loads its markup-defined layout.
 */
using Avalonia.Controls;

namespace GalneZo.Desktop.Views;

public partial class PaperView : UserControl
{
    public PaperView()
    {
        // Builds the control tree from the paired markup file.
        InitializeComponent();
    }
}
