/*
 * Avalonia user control whose constructor only loads its AXAML layout, adding no behavior of its
 * own.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Media;
using GalneZo.AppCore.Localization;

namespace GalneZo.Desktop.Views;

public partial class ExamsView : UserControl
{
    public ExamsView()
    {
        // Must run before any named control from the markup is used.
        InitializeComponent();
    }
}
