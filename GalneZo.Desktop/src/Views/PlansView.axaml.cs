/*
 * Avalonia user control whose content comes from its paired XAML markup.
 */
using Avalonia.Controls;

namespace GalneZo.Desktop.Views;

public partial class PlansView : UserControl
{
    /// <summary>
    /// Loads the markup so the control's visuals exist after construction.
    /// </summary>
    public PlansView() => InitializeComponent();
}
