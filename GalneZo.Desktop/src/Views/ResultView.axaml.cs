/*
 * Code-behind for a user control that loads its layout from Avalonia markup when constructed.
 */
using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;

namespace GalneZo.Desktop.Views;

public partial class ResultView : UserControl
{
    public ResultView()
    {
        InitializeComponent();
    }
}
