/*
 * Builds the home screen's list layouts and item cards in code rather than markup. Panel factories
 * give each list its container, and card builders create one card per bound item. Each card binds
 * its text to the item it shows. Its buttons look up commands on the enclosing UserControl's
 * DataContext and pass the item itself as the command parameter. Cards carry style classes such as
 * Card, Soft, Plain and Day, so their appearance comes from matching styles.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using GalneZo.AppCore.Localization;
using GalneZo.Desktop.Controls;

namespace GalneZo.Desktop.Views;

public partial class HomeView : UserControl
{
    /// <summary>
    /// Wrapped in a template so each use builds a fresh StackPanel through CreateRecentResultsPanel
    /// instead of sharing one instance.
    /// </summary>
    internal static ITemplate<Panel?> MetricsPanel { get; } = new FuncTemplate<Panel?>(CreateRecentResultsPanel);

    /// <summary>
    /// Both template arguments are ignored, so every binding in the card resolves against the
    /// DataContext it receives.
    /// </summary>
    internal static IDataTemplate MetricCardTemplate { get; } = new FuncDataTemplate<object>((_, _) => CreateRecentResultView());

    public HomeView()
    {
        InitializeComponent();
    }

    private static Panel? CreateRecentResultsPanel()
    {
        return new StackPanel { Spacing = 10 };
    }

    private static Control CreateRecentResultView()
    {
        var button = new Button();
        button.Classes.Add("Plain");
        // The card's DataContext is the result item, so the command is read from the DataContext
        // of the nearest UserControl ancestor instead.
        button.Bind(Button.CommandProperty, new Binding("DataContext.OpenResultCommand")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) }
        });
        // A binding with no path binds to the DataContext itself, which hands the clicked result
        // item to the command.
        button.Bind(Button.CommandParameterProperty, new Binding());
        button.Bind(AutomationProperties.NameProperty, new Binding("ExamName"));

        var title = new TextBlock();
        title.Bind(TextBlock.TextProperty, new Binding("ExamName"));
        title.Classes.Add("Strong");

        var detail = new TextBlock();
        detail.Bind(TextBlock.TextProperty, new Binding("WhenText"));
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
        value.Bind(TextBlock.TextProperty, new Binding("ScoreText"));
        // Column 1 is the Auto column, so the score keeps its natural width while the title stack,
        // left in column 0, fills the remaining star width.
        Grid.SetColumn(value, 1);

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

    private static Panel? CreateMessagesPanel() => new StackPanel { Spacing = 10 };

    /// <summary>
    /// Horizontal with 6-pixel gaps, so the day dots form a single row.
    /// </summary>
    private static Panel? CreateWeekDaysPanel() => new StackPanel { Orientation = Orientation.Horizontal, Spacing = 6 };

    /// <summary>A message card: title, body, an optional action, and a close button.</summary>
    private static Control CreateMessageView()
    {
        var title = BoundText("Title", "Strong");
        var body = BoundText("Body", "Small");

        var action = new Button { Classes = { "Small" }, Margin = new Thickness(0, 4, 0, 0), HorizontalAlignment = HorizontalAlignment.Left };
        BindTo(action, ContentControl.ContentProperty, "ActionText");
        // Hides the action button whenever the message offers no action.
        BindTo(action, Visual.IsVisibleProperty, "HasAction");
        action.Bind(Button.CommandProperty, ViewModelCommand("OpenMessageCommand"));
        action.Bind(Button.CommandParameterProperty, new Binding());

        var icon = CreateIcon(IconKind.Close, 16, "InkMutedBrush");
        icon.HorizontalAlignment = HorizontalAlignment.Center;
        // The 40x40 grid around the 16-pixel icon enlarges the click target while keeping the icon
        // centred.
        var close = new Button
        {
            Classes = { "Plain" },
            VerticalAlignment = VerticalAlignment.Top,
            Content = new Grid { Width = 40, Height = 40, Children = { icon } }
        };
        close.Bind(Button.CommandProperty, ViewModelCommand("DismissMessageCommand"));
        close.Bind(Button.CommandParameterProperty, new Binding());
        // The close button shows only an icon, so its accessible name comes from the localized
        // Dismiss string.
        AutomationProperties.SetName(close, S.Dismiss);
        Grid.SetColumn(close, 1);

        var card = new Border
        {
            Classes = { "Soft" },
            Padding = new Thickness(16, 12),
            Child = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("*,Auto"),
                ColumnSpacing = 8,
                Children = { new StackPanel { Spacing = 4, Children = { title, body, action } }, close }
            }
        };
        BindTo(card, AutomationProperties.NameProperty, "Title");
        return card;
    }

    /// <summary>A day of the streak week: its letter in a dot styled by the day's state.</summary>
    private static Control CreateWeekDayView()
    {
        var letter = BoundText("Letter", "Small", "Strong");
        letter.HorizontalAlignment = HorizontalAlignment.Center;
        letter.VerticalAlignment = VerticalAlignment.Center;

        var day = new Border { Classes = { "Day" }, Child = letter };
        // BindClass adds the class while the bound value is true and removes it when false. The
        // three classes are independent, so a day can be both Today and Studied.
        day.BindClass("Today", new Binding("IsToday"), null);
        day.BindClass("Frozen", new Binding("Frozen"), null);
        day.BindClass("Studied", new Binding("Studied"), null);
        BindTo(day, AutomationProperties.NameProperty, "Description");
        return day;
    }

    /// <summary>
    /// Same ancestor lookup as in CreateRecentResultView. For example, "DismissMessageCommand"
    /// becomes "DataContext.DismissMessageCommand", resolved on the nearest UserControl.
    /// </summary>
    private static Binding ViewModelCommand(string path) => new("DataContext." + path)
    {
        RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) }
    };
}
