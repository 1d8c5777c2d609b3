/*
 * Avalonia user control with no behavior beyond its markup-defined content.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace GalneZo.Desktop.Views;

public partial class OfflinePapersView : UserControl
{
    public OfflinePapersView()
    {
        // Loads the paired XAML into this control.
        this.InitializeComponent();
    }
}
