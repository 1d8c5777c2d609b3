using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;

namespace GalneZo.Desktop.Views;

public partial class ResultsView : UserControl
{
    /// <summary>
    /// Builds the control's content from the markup in its paired AXAML file.
    /// </summary>
    public ResultsView() => InitializeComponent();
}
