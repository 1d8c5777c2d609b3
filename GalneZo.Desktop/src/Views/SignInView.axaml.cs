/*
 * Avalonia user control whose constructor only loads its paired markup.
 */
using Avalonia.Controls;

namespace GalneZo.Desktop.Views;

public partial class SignInView : UserControl
{
    public SignInView() => InitializeComponent();
}
