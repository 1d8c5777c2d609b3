/*
 * Shows the student sign-in form, sets up its group picker and localized texts, handles key
 * presses, and starts the media test timer. When the view model raises Submitted, the view
 * completes sign-in.
 */
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.ViewModels;

namespace GalneZo.Desktop.Views;

public partial class StudentLoginView : UserControl
{
    public StudentLoginView(StudentLoginViewModel viewModel)
    {
        DataContext = viewModel;
        // The Submitted handler is attached before the controls are built.
        viewModel.Submitted += (_, _) => CompleteSignIn(viewModel);
        InitializeComponent();
        SetupGroupPicker(viewModel);
        signInButton.Content = S.Tx("mystartexamination", S.StartExamination);
        AutomationProperties.SetName(groupCombo, S.ChooseGroup);
        KeyDown += OnLoginKeyDown;
        MediaTestTimer.Tick += OnMediaTestTick;
        // The timer starts while the view is being constructed, so ticks begin right away.
        MediaTestTimer.Start();
    }
}
