/*
 * Builds the exam screen's question map in code: a panel that lays tiles out by a minimum width,
 * and a tile template that turns each item into a button. Each tile takes its item as data
 * context. The button passes that item to the GoTo command on the enclosing UserControl's view
 * model. The border toggles style classes from the item's current, answered and flagged flags.
 */
using System;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using GalneZo.AppCore.ViewModels;
using GalneZo.Desktop.Controls;

namespace GalneZo.Desktop.Views;

public partial class ExamScreenView : UserControl
{
    /// <summary>The question map: a grid of numbered tiles, each going to its question.</summary>
    private static class MapCellTiles
    {
        public static Panel BuildPanel()
        {
            var grid = new AdaptiveGrid();
            // Template priority sets these as defaults that a local value on the grid still
            // overrides.
            grid.SetValue(AdaptiveGrid.MinItemWidthProperty, 52d, BindingPriority.Template);
            grid.SetValue(AdaptiveGrid.SpacingProperty, 8d, BindingPriority.Template);
            return grid;
        }

        public static Control BuildTile()
        {
            var button = new Button();
            button.Classes.Add("Plain");
            // The tile's own DataContext is the item, so the command is looked up on the nearest
            // UserControl ancestor's DataContext instead.
            button.Bind(Button.CommandProperty, new Binding($"{nameof(StyledElement.DataContext)}.{nameof(ExamScreenViewModel.GoToCommand)}")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) }
            });
            // A path-less binding passes the whole item as the command parameter.
            button.Bind(Button.CommandParameterProperty, new Binding());
            button.Bind(AutomationProperties.NameProperty, new Binding("Description"));

            var border = new Border
            {
                Height = 46d,
                CornerRadius = new CornerRadius(10d, 10d, 10d, 10d),
            };
            button.Content = border;
            // Resource observables keep the brushes in step if the resources change, such as on a
            // theme switch.
            border.Bind(Border.BackgroundProperty, border.GetResourceObservable("SurfaceBrush"));
            border.Bind(Border.BorderBrushProperty, border.GetResourceObservable("InkMutedBrush"));
            border.Classes.Add("T12IsCurrentBase");
            // Each class is added or removed as its flag changes, for styles to match on.
            border.BindClass("T12IsCurrent", new Binding("IsCurrent"), null);
            border.BindClass("Answered", new Binding("IsAnswered"), null);
            border.BindClass("Flagged", new Binding("IsFlagged"), null);

            var number = new TextBlock();
            border.Child = number;
            number.Bind(TextBlock.TextProperty, new Binding("Number"));
            number.FontWeight = FontWeight.Bold;
            number.HorizontalAlignment = HorizontalAlignment.Center;
            number.VerticalAlignment = VerticalAlignment.Center;

            return button;
        }
    }
}
