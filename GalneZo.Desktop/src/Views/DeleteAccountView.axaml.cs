/*
 * Avalonia user control whose constructor builds its content from the paired XAML markup.
 */
using Avalonia.Controls;

namespace GalneZo.Desktop.Views;

public partial class DeleteAccountView : UserControl
{
    public DeleteAccountView()
    {
        this.InitializeComponent();
    }
}
