/*
 * Builds the reorderable cards for the exam screen and routes bare arrow keys to page navigation.
 * Each card binds to its item's Position, Text, CanMoveUp and CanMoveDown. The move buttons get
 * their commands from the enclosing UserControl's view model and pass the card's item as the
 * parameter. The key handler acts only for an ExamScreenViewModel, an unmodified key and a source
 * that is not a TextBox. Chord then checks a guard, runs the command and marks the key handled.
 */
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
    // Reorderable card: tile, label and up/down buttons that drive the screen's commands.
    internal static readonly IDataTemplate ReorderCardTemplate = new FuncDataTemplate<object>((_, _) =>
    {
        // Four columns hold the auto-sized tile, the label taking the remaining width, and the up
        // and down buttons in columns 2 and 3.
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
        // The tile shows the bound item's Position value.
        tileText.Bind(TextBlock.TextProperty, new Binding("Position"));
        tileText.Classes.Add("Strong");
        tile.Child = tileText;
        grid.Children.Add(tile);

        var label = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        Grid.SetColumn(label, 1);
        label.Bind(TextBlock.TextProperty, new Binding("Text"));
        grid.Children.Add(label);

        grid.Children.Add(CreateMoveButton(2, "↑", "CanMoveUp", S.MoveUp, "MoveUpCommand"));
        grid.Children.Add(CreateMoveButton(3, "↓", "CanMoveDown", S.MoveDown, "MoveDownCommand"));

        var card = new Border { Padding = new Thickness(10, 6, 10, 6), Child = grid };
        card.Classes.Add("Card");
        return card;
    });

    /// <summary>
    /// The items panel used with the card template stacks the cards vertically in item order.
    /// </summary>
    internal static readonly ITemplate<Panel?> ReorderCardsPanel =
        new FuncTemplate<Panel?>(() => new StackPanel { Spacing = 10 });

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
        // The enabled state follows the item's CanMoveUp or CanMoveDown flag.
        button.Bind(InputElement.IsEnabledProperty, new Binding(canMovePath));
        AutomationProperties.SetName(button, automationName);
        // The button's DataContext is the card item, so the binding climbs to the nearest
        // UserControl and reads the command from that control's DataContext.
        button.Bind(Button.CommandProperty, new Binding("DataContext." + commandPath)
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) },
        });
        // A path-less binding passes the card's own item as the parameter, so the command knows
        // which card to move.
        button.Bind(Button.CommandParameterProperty, new Binding());
        button.HorizontalAlignment = HorizontalAlignment.Stretch;
        return button;
    }

    // --- Keystroke routing (tunnel: fires before any child TextBox sees the key) -------
    private void OnPreviewKeyDown(object? sender, KeyEventArgs e)
    {
        if (DataContext is not ExamScreenViewModel vm)
            return;

        // Bare keys fire only with the caret OUT of a TextBox, so typing in an answer never
        // moves the page.
        if (e.Source is TextBox || e.KeyModifiers != KeyModifiers.None)
            return;

        switch (e.Key)
        {
            // Left needs a running exam and CanGoBack, while Right needs only IsRunning.
            case Key.Left: Chord(() => vm.BackCommand.Execute(null), () => vm.IsRunning && vm.CanGoBack, e); break;
            case Key.Right: Chord(() => vm.NextCommand.Execute(null), () => vm.IsRunning, e); break;
        }
    }

    private static void Chord(Action action, Func<bool> canRun, KeyEventArgs e)
    {
        // When the guard fails, Handled stays false and the key continues to other handlers.
        if (!canRun())
            return;
        action();
        e.Handled = true;   // routed, not typed on
    }
}
