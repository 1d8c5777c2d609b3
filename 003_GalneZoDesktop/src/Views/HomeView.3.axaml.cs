using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;

namespace GalneZo.Desktop.Views;

public partial class HomeView : UserControl
{
    internal static ITemplate<Panel?> MetricsPanel { get; } = new FuncTemplate<Panel?>(BuildMetricsPanel);

    /// <summary>
    /// Matches any item type and builds a fresh card for each item; every value comes from bindings
    /// to that item.
    /// </summary>
    internal static IDataTemplate MetricCardTemplate { get; } = new FuncDataTemplate<object>((_, _) => BuildMetricCard());

    public HomeView()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    private static Panel? BuildMetricsPanel()
    {
        return new StackPanel { Spacing = 10 };
    }

    private static Control BuildMetricCard()
    {
        var button = new Button();
        button.Classes.Add("Plain");
        // The card's DataContext is the metric item, so the command is looked up on the nearest
        // enclosing UserControl's DataContext instead.
        button.Bind(Button.CommandProperty, new Binding("DataContext.OpenMetricCommand")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) }
        });
        // An empty binding passes the metric item itself as the command parameter.
        button.Bind(Button.CommandParameterProperty, new Binding());
        button.Bind(AutomationProperties.NameProperty, new Binding("Title"));

        var title = new TextBlock();
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        title.Classes.Add("Strong");

        var detail = new TextBlock();
        detail.Bind(TextBlock.TextProperty, new Binding("Detail"));
        detail.Classes.Add("Muted");
        detail.Classes.Add("Small");

        var text = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
        text.Children.Add(title);
        text.Children.Add(detail);

        var value = new TextBlock
        {
            FontWeight = FontWeight.ExtraBold,
            VerticalAlignment = VerticalAlignment.Center
        };
        value.Bind(TextBlock.TextProperty, new Binding("Value"));
        Grid.SetColumn(value, 1);

        // The text column takes the remaining width, and the value column sizes to its content.
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            ColumnSpacing = 12
        };
        grid.Children.Add(text);
        grid.Children.Add(value);

        var card = new Border { Child = grid };
        card.Classes.Add("Card");

        button.Content = card;
        return button;
    }
}
