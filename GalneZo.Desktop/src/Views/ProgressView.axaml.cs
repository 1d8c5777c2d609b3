/*
 * Avalonia user control whose constructor only builds its layout from the paired markup.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.ViewModels;
using GalneZo.Desktop.Controls;

namespace GalneZo.Desktop.Views;

public partial class ProgressView : UserControl
{
    public ProgressView()
    {
        // Loads the paired markup; without this call the control shows nothing.
        InitializeComponent();
    }
}
