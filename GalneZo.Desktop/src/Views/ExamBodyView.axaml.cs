namespace GalneZo.Desktop.Views;

using GalneZo.AppCore.Localization;
using GalneZo.AppCore.ViewModels;
using GalneZo.Desktop.Controls;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Media;

/// <summary>Exam Body home: hero, search, categories, featured, papers. Free, sign-in optional.</summary>
public partial class ExamBodyView : UserControl
{
    /// <summary>
    /// Loads the markup; all behaviour comes from bindings to an ExamBodyViewModel DataContext.
    /// </summary>
    public ExamBodyView() => InitializeComponent();
}
