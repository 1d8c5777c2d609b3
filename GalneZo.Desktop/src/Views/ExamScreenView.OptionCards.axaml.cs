/*
 * Builds exam option controls in code instead of markup. Each builder returns a plain Button that
 * sends its own data item to PickCommand on the view model. The card builder and the choice
 * builder bind Text and IsSelected from that item, and only the card also reads ImageUrl and
 * HasImage.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;

namespace GalneZo.Desktop.Views;

public partial class ExamScreenView : UserControl
{
    /// <summary>
    /// The binding looks up to the nearest UserControl ancestor and reads its DataContext, so the
    /// item's own DataContext doesn't hide the view model; "PickCommand" becomes the path
    /// "DataContext.PickCommand".
    /// </summary>
    private static Binding ViewModelBinding(string path) =>
        new Binding("DataContext." + path)
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) }
        };

    // Option card: selection circle, option text and an optional picture below it.
    private static Control BuildOptionCard()
    {
        var button = new Button();
        button.Classes.Add("Plain");
        button.Bind(Button.CommandProperty, ViewModelBinding("PickCommand"));
        // A Binding with no path yields the current DataContext, so the clicked option item itself
        // is the command parameter.
        button.Bind(Button.CommandParameterProperty, new Binding());
        // Uses the option text as the accessible name, since the button content is a layout tree,
        // not a string.
        button.Bind(AutomationProperties.NameProperty, new Binding("Text"));

        var card = new Border();
        button.Content = card;
        card.Padding = new Thickness(14, 12, 14, 12);
        card.BorderThickness = new Thickness(1.5);
        card.CornerRadius = new CornerRadius(14);
        card.MinHeight = 56;
        // Resource observables re-apply the brush whenever the named resource changes, not just
        // once.
        card.Bind(Border.BackgroundProperty, card.GetResourceObservable("SurfaceBrush"));
        card.Bind(Border.BorderBrushProperty, card.GetResourceObservable("LineStrongBrush"));
        // Toggles the "Selected" style class from IsSelected so styles can restyle the chosen
        // card.
        card.BindClass("Selected", new Binding("IsSelected"), null);

        var grid = new Grid();
        card.Child = grid;
        grid.ColumnDefinitions = new ColumnDefinitions("Auto,*");
        grid.ColumnSpacing = 12;
        // Column 0 holds the circle and column 1 the text in row 0; the picture sits in row 1
        // under the text.
        grid.RowDefinitions = new RowDefinitions("Auto,Auto");

        var circle = new Border();
        grid.Children.Add(circle);
        circle.Width = 20;
        circle.Height = 20;
        circle.BorderThickness = new Thickness(2);
        // A radius of 10, half the 20-pixel size, makes the border a circle.
        circle.CornerRadius = new CornerRadius(10);
        circle.VerticalAlignment = VerticalAlignment.Center;
        circle.Bind(Border.BorderBrushProperty, circle.GetResourceObservable("InkMutedBrush"));
        circle.BindClass("Selected", new Binding("IsSelected"), null);

        var text = new TextBlock();
        grid.Children.Add(text);
        Grid.SetColumn(text, 1);
        text.Bind(TextBlock.TextProperty, new Binding("Text"));
        text.FontWeight = FontWeight.SemiBold;
        text.VerticalAlignment = VerticalAlignment.Center;

        var image = new Controls.HotspotPicture();
        grid.Children.Add(image);
        Grid.SetRow(image, 1);
        Grid.SetColumn(image, 1);
        image.Bind(Controls.HotspotPicture.ImageUrlProperty, new Binding("ImageUrl"));
        // When HasImage is false the picture is hidden and the Auto row shrinks to nothing.
        image.Bind(Visual.IsVisibleProperty, new Binding("HasImage"));
        image.MaxHeight = 160;
        image.HorizontalAlignment = HorizontalAlignment.Left;

        return button;
    }

    private static Control BuildOptionsPanel()
    {
        var panel = new StackPanel();
        // Spacing is set at template priority, not as a local value, so a locally set Spacing
        // still wins.
        panel.SetValue(StackPanel.SpacingProperty, 8d, BindingPriority.Template);
        return panel;
    }

    // Single-line choice button.
    private static Control BuildChoiceButton()
    {
        var button = new Button();
        button.Classes.Add("Plain");
        button.Bind(Button.CommandProperty, ViewModelBinding("PickCommand"));
        button.Bind(Button.CommandParameterProperty, new Binding());
        button.Bind(AutomationProperties.NameProperty, new Binding("Text"));

        var card = new Border();
        button.Content = card;
        card.Padding = new Thickness(14, 10, 14, 10);
        card.BorderThickness = new Thickness(1.5);
        card.CornerRadius = new CornerRadius(12);
        card.MinHeight = 48;
        card.Bind(Border.BackgroundProperty, card.GetResourceObservable("SurfaceBrush"));
        card.Bind(Border.BorderBrushProperty, card.GetResourceObservable("LineStrongBrush"));
        card.BindClass("Selected", new Binding("IsSelected"), null);

        var text = new TextBlock();
        // The text is the card's only child here, with no circle, picture or grid.
        card.Child = text;
        text.Bind(TextBlock.TextProperty, new Binding("Text"));
        text.VerticalAlignment = VerticalAlignment.Center;

        return button;
    }
}
