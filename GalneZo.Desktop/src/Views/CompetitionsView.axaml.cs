using Avalonia.Controls;

namespace GalneZo.Desktop.Views;

public partial class CompetitionsView : UserControl
{
    // InitializeComponent is supplied by the Avalonia name generator
    // and loads CompetitionsView.axaml.
    public CompetitionsView() => InitializeComponent();
}
