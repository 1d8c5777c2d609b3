/*
 * Avalonia user control whose layout and content come entirely from markup.
 */
using Avalonia.Controls;

namespace GalneZo.Desktop.Views;

public partial class InviteView : UserControl
{
    /// <summary>
    /// InitializeComponent loads the paired markup; skipping it leaves the control empty.
    /// </summary>
    public InviteView() { InitializeComponent(); }
}
