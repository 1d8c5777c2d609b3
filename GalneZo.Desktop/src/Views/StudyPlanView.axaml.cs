/*
 * Avalonia user control whose constructor only loads its AXAML-declared layout.
 */
using Avalonia.Controls;
using Avalonia.Input;

namespace GalneZo.Desktop.Views;

public partial class StudyPlanView : UserControl
{
    /// <summary>
    /// Named child controls exist only after InitializeComponent has run.
    /// </summary>
    public StudyPlanView() => InitializeComponent();
}
