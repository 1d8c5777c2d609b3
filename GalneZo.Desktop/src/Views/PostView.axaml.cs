/*
 * Avalonia user control whose constructor only loads its markup-defined layout.
 */
using Avalonia.Controls;

namespace GalneZo.Desktop.Views;

public partial class PostView : UserControl
{
    public PostView()
    {
        // Without this call, the control's markup content is never built.
        InitializeComponent();
    }
}
