using System;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Threading;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.ViewModels;

#pragma warning disable CS8766

namespace GalneZo.Desktop.Views;

public partial class ExamScreenView : UserControl
{
    // Navigation requests are the ViewModel's events; bound once per DataContext instance.
    private ExamScreenViewModel? _boundVm;

    // Reorderable card: tile, label and up/down buttons that drive the screen's commands.
    internal static readonly IDataTemplate ReorderCardTemplate = new FuncDataTemplate<object>((_, _) =>
    {
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto,Auto"),
            ColumnSpacing = 8,
        };

        var tile = new Border { Width = 32, Height = 32, VerticalAlignment = VerticalAlignment.Center };
        tile.Classes.Add("Tile");
        var tileText = new TextBlock
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
        };
        tileText.Bind(TextBlock.TextProperty, new Binding("Code"));
        tileText.Classes.Add("Strong");
        tile.Child = tileText;
        grid.Children.Add(tile);

        var label = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        Grid.SetColumn(label, 1);
        label.Bind(TextBlock.TextProperty, new Binding("Title"));
        grid.Children.Add(label);

        grid.Children.Add(CreateMoveButton(2, "↑", "CanMoveUp", S.MoveUp, "MoveUpCommand"));
        grid.Children.Add(CreateMoveButton(3, "↓", "CanMoveDown", S.MoveDown, "MoveDownCommand"));

        var card = new Border { Padding = new Thickness(10, 6, 10, 6), Child = grid };
        card.Classes.Add("Card");
        return card;
    });

    internal static readonly ITemplate<Panel?> ReorderCardsPanel =
        new FuncTemplate<Panel?>(() => new StackPanel { Spacing = 10 });

    public ExamScreenView()
    {
        InitializeComponent();
        // Registered on the tunnel route so chords are decided here before the focused child
        // handles the key.
        AddHandler(KeyDownEvent, OnPreviewKeyDown, RoutingStrategies.Tunnel);
        // The old ViewModel is unsubscribed before the new one is hooked, so a replaced
        // DataContext can no longer raise RequestReturn into this view.
        DataContextChanged += (_, _) =>
        {
            if (_boundVm is not null)
                _boundVm.RequestReturn -= OnRequestReturn;
            _boundVm = DataContext as ExamScreenViewModel;
            if (_boundVm is not null)
                _boundVm.RequestReturn += OnRequestReturn;
        };
    }

    private static Button CreateMoveButton(int column, string glyph, string canMovePath, string automationName, string commandPath)
    {
        var button = new Button
        {
            Content = glyph,
            Width = 44,
            Padding = new Thickness(0),
        };
        Grid.SetColumn(button, column);
        button.Classes.Add("Outline");
        // Enablement comes from the item, not from the command.
        button.Bind(InputElement.IsEnabledProperty, new Binding(canMovePath));
        AutomationProperties.SetName(button, automationName);
        // The card's own DataContext is the item, so the command is read from the enclosing
        // UserControl's DataContext.
        button.Bind(Button.CommandProperty, new Binding("DataContext." + commandPath)
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) },
        });
        // An empty binding passes the item itself as the parameter, which tells the shared command
        // which card moves.
        button.Bind(Button.CommandParameterProperty, new Binding());
        button.HorizontalAlignment = HorizontalAlignment.Stretch;
        return button;
    }

    // --- Keystroke routing (tunnel: fires before any child TextBox sees the key) -------
    private void OnPreviewKeyDown(object? sender, KeyEventArgs e)
    {
        if (DataContext is not ExamScreenViewModel vm)
            return;

        // HasFlag also matches Ctrl+Shift and other Ctrl combinations. This branch always returns,
        // so a Ctrl key never reaches the bare-key switch.
        if (e.KeyModifiers.HasFlag(KeyModifiers.Control))
        {
            // Ctrl+letter chords.
            switch (e.Key)
            {
                // When the condition is false the key stays unhandled, so Ctrl+C falls through to
                // the focused control.
                case Key.C: Chord(() => vm.EnterMarkedCodeAndAdvance(), () => vm.CanEnterStructured.Value, e); break;     // Ctrl+C
                case Key.E: Chord(() => vm.EnterMarkedNormalityAndAdvance(), () => vm.CanEnterStructured.Value, e); break;// Ctrl+E
                case Key.N: Chord(vm.SetOopNormalAndAdvance, () => vm.IsOopMarked.Value, e); break;                      // Ctrl+N
                case Key.A: Chord(vm.SetOopAbnormalAndAdvance, () => vm.IsOopMarked.Value, e); break;                    // Ctrl+A
                case Key.D: Chord(vm.AddDrawingAndAdvance, () => vm.IsField.Value, e); break;                      // Ctrl+D
                case Key.U: Chord(() => vm.AddNarrativeAndAdvance(false), () => vm.IsField.Value, e); break;       // Ctrl+U
                case Key.Z: UndoRedo(true, vm, e); break;       // Ctrl+Z
                case Key.Y: UndoRedo(false, vm, e); break;      // Ctrl+Y
            }
            return;
        }

        // Bare keys fire only with the caret OUT of a TextBox, so typing in a note/factor
        // editor never triggers navigation chords.
        if (e.Source is TextBox)
            return;

        switch (e.Key)
        {
            case Key.Left: Chord(vm.MovePrevious, () => vm.CanMove.Value, e); break;
            case Key.Right: Chord(vm.MoveNext, () => vm.CanMove.Value, e); break;
            case Key.D0: Chord(vm.CycleMark, () => vm.CanMark, e); break;
            case Key.OemPeriod:
            case Key.Decimal: Chord(vm.CycleMark, () => vm.CanMark, e); break;   // '.' cycles (num-pad)
            case Key.OemMinus:
            case Key.Subtract: Chord(vm.CycleNormality, () => vm.CanEnterStructured.Value, e); break; // '-' cycles normality
            case Key.Back: Chord(vm.DeleteCurrentTap, () => vm.CanDeleteSelected.Value, e); break;    // Backspace deletes
            case Key.N: Chord(vm.SetOopNormal, () => vm.IsOopMarked.Value, e); break;
            case Key.A: Chord(vm.SetOopAbnormal, () => vm.IsOopMarked.Value, e); break;
            case Key.F2: Chord(() => vm.AddNarrativeCommand.Execute(false), () => vm.IsField.Value, e); break;
            case Key.F3: Chord(vm.OpenTemplatePicker, () => vm.IsField.Value, e); break;
            case Key.F6:
                // Only Shift alone passes true; no modifier or any other combination passes false.
                if (e.KeyModifiers == KeyModifiers.Shift)
                {
                    e.Handled = true;
                    _ = vm.CaptureCommand.Execute(("save", true));
                }
                else
                {
                    e.Handled = true;
                    _ = vm.CaptureCommand.Execute(("save", false));
                }
                break;
        }
    }

    /// <summary>
    /// A false condition leaves Handled unset, so the key continues to the focused control as if no
    /// chord existed.
    /// </summary>
    private static void Chord(Action action, Func<bool> canRun, KeyEventArgs e)
    {
        if (!canRun())
            return;
        action();
        e.Handled = true;   // routed, not typed on
    }

    private void UndoRedo(bool undo, ExamScreenViewModel vm, KeyEventArgs e)
    {
        // The freeze is queued at Background priority so it runs after the undo or redo replay has
        // settled.
        if (undo ? vm.UndoCommand.CanExecute(null) : vm.RedoCommand.CanExecute(null))
        {
            (undo ? vm.UndoCommand : vm.RedoCommand).Execute(null);
            // Defer past the replay so the freeze diffs the post-undo state.
            _ = Dispatcher.UIThread.InvokeAsync(
                () => vm.OutlineAutosave.FreezeIfActiveSectionChanged(),
                DispatcherPriority.Background);
        }
        // Set even when nothing can be undone or redone, so a focused TextBox never applies its
        // own Ctrl+Z or Ctrl+Y.
        e.Handled = true;   // undone/redone, never typed on
    }

    private async void OnRequestReturn(object? sender, EventArgs e)
    {
        if (DataContext is not ExamScreenViewModel vm || vm.IsReturnAvailable == false)
            return;
        // A dialog already in the visual tree means a prompt is open, so a repeated request does
        // not stack a second one.
        if (DiscardDialog.IsHostedInVisualTree)
            return;

        var outcome = vm.RequestLeave();
        // The save is awaited, so the dialog's primary command runs only after the save task
        // finishes.
        if (outcome == ConfirmDiscardDialog.Save)
            await vm.CaptureCommand.Execute(("save", false));
        else if (outcome == ConfirmDiscardDialog.Discard)
            vm.CaptureCommand.Execute(("discard", false));

        // Any other outcome leaves the dialog as it is.
        if ((outcome is ConfirmDiscardDialog.Save or ConfirmDiscardDialog.Cancel or ConfirmDiscardDialog.Discard)
            && DiscardDialog.OnPrimaryCommand.CanExecute(null))
        {
            DiscardDialog.OnPrimaryCommand.Execute(null);
        }
    }
}
