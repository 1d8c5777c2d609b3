/*
 * Builds the home screen's control tree in code and ties each piece to the view model through
 * string-path bindings, which resolve against whatever DataContext the view receives.
 * InitializeComponent stacks a header, a search field, an exam hero, a sign-in prompt, messages, a
 * series of tappable cards, recent results, a busy bar, an error line and a browse-all button
 * inside a scrolling, width-capped column. Most cards are assembled by CardButton and CardRow,
 * which give each one a command, an automation name, a visibility flag and an icon, details and
 * trailing-controls layout. Brushes are bound to resource observables so they follow resource
 * changes, while font sizes are copied once from application resources.
 */
using Avalonia;
using Avalonia.Animation;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Styling;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.ViewModels;
using GalneZo.Desktop.Controls;

namespace GalneZo.Desktop.Views;

public partial class HomeView : UserControl
{
    /// <summary>
    /// Sections appear in the order they are added, and each hides itself through its own
    /// visibility binding, so absent data collapses the column. MaxWidth 720 caps line length, and
    /// the ScrollViewer lets long content scroll. None of the bindings names a source, so nothing
    /// shows until a DataContext arrives.
    /// </summary>
    private void InitializeComponent()
    {
        var page = new StackPanel
        {
            Margin = new Thickness(20, 24, 20, 24),
            Spacing = 16,
            MaxWidth = 720
        };
        Content = new ScrollViewer { Content = page };

        page.Children.Add(CreateHeader());
        page.Children.Add(CreateSearchButton());
        page.Children.Add(CreateHero());
        page.Children.Add(CreateSignInPrompt());
        page.Children.Add(CreateMessages());
        page.Children.Add(CreateResumeCard());
        page.Children.Add(CreateStreakCard());
        page.Children.Add(CreateWeekPlanCard());
        page.Children.Add(CreateReadinessCard());
        page.Children.Add(CreateDrillCard());
        page.Children.Add(CreateMistakesCard());
        page.Children.Add(CreateRecentResults());

        var busy = new ProgressBar
        {
            IsIndeterminate = true,
            Width = 140,
            HorizontalAlignment = HorizontalAlignment.Left
        };
        BindTo(busy, Visual.IsVisibleProperty, "IsBusy");
        page.Children.Add(busy);

        var error = BoundText("ErrorMessage", "Error");
        BindTo(error, Visual.IsVisibleProperty, "HasError");
        page.Children.Add(error);

        var browseAll = new Button
        {
            Content = S.BrowseAllExams,
            Classes = { "Outline" },
            HorizontalAlignment = HorizontalAlignment.Stretch
        };
        BindTo(browseAll, Button.CommandProperty, "SearchCommand");
        page.Children.Add(browseAll);
    }

    /// <summary>
    /// Two columns: the greeting and name stack takes the remaining width, and the plans button
    /// sits at its natural size on the right. The name line shows only while IsSignedIn.
    /// </summary>
    private static Grid CreateHeader()
    {
        var greeting = BoundText("Greeting", "Muted", "Small");
        var name = BoundText("Name", "Heading");
        BindTo(name, Visual.IsVisibleProperty, "IsSignedIn");

        var plans = new Button
        {
            Content = S.Plans,
            Classes = { "Small" },
            VerticalAlignment = VerticalAlignment.Center
        };
        BindTo(plans, Button.CommandProperty, "OpenPlansCommand");
        // Without this the button would share column 0 with the text stack and draw on top of it.
        Grid.SetColumn(plans, 1);

        return new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            Children =
            {
                new StackPanel { Children = { greeting, name } },
                plans
            }
        };
    }

    private static Button CreateSearchButton()
    {
        // The whole field is a button, so a click anywhere on it runs SearchCommand.
        var search = PlainButton("SearchCommand");
        // The content is an icon and bound hint text, so a fixed automation name gives assistive
        // tools a stable label.
        AutomationProperties.SetName(search, S.SearchExamsAndPapers);

        var hint = BoundText("SearchHint", "Muted");
        hint.VerticalAlignment = VerticalAlignment.Center;

        search.Content = new Border
        {
            Classes = { "Field" },
            Child = new StackPanel
            {
                Spacing = 10,
                Orientation = Orientation.Horizontal,
                Children = { CreateIcon(IconKind.Search, 20, "InkBrush"), hint }
            }
        };
        return search;
    }

    private static Button CreateHero()
    {
        var initials = new TextBlock
        {
            FontWeight = FontWeight.ExtraBold,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };
        // While MyExam is null the text has no data context, and the empty fallback keeps it
        // blank. The whole hero is also hidden through HasMyExam.
        initials.Bind(DataContextProperty, new Binding("MyExam"));
        // Path "Short" resolves against MyExam because of the DataContext binding above.
        initials.Bind(TextBlock.TextProperty, new Binding("Short") { FallbackValue = "" });
        // Read once at construction; if the key is not found, the default font size stays.
        SetStaticResource(initials, TextBlock.FontSizeProperty, "SizeTiny");
        BindResource(initials, TextBlock.ForegroundProperty, "OnGoldBrush");

        var badge = new Border
        {
            Width = 48,
            Height = 48,
            BorderThickness = new Thickness(0),
            CornerRadius = new CornerRadius(12),
            Child = initials
        };
        BindResource(badge, Border.BackgroundProperty, "GoldBrush");

        var title = new TextBlock { Classes = { "OnHero", "Strong" } };
        // Rebinding the DataContext makes "Name" read the exam's name, not the view model's Name
        // used in the header.
        title.Bind(DataContextProperty, new Binding("MyExam"));
        title.Bind(TextBlock.TextProperty, new Binding("Name") { FallbackValue = "" });
        SetStaticResource(title, TextBlock.FontSizeProperty, "SizeSubheading");

        var details = new StackPanel
        {
            VerticalAlignment = VerticalAlignment.Center,
            Children = { PlainText(S.YourExam, "OnHeroMuted", "Small"), title }
        };
        // The badge stays in column 0 by default, details fill the star column, and the chevron
        // takes the last Auto column.
        Grid.SetColumn(details, 1);

        var chevron = CreateIcon(IconKind.ChevronRight, 20, "OnHeroBrush");
        Grid.SetColumn(chevron, 2);

        // The hero is clickable only as a whole, opening the exam, and is hidden while HasMyExam
        // is false.
        var hero = PlainButton("OpenMyExamCommand", "HasMyExam");
        hero.Content = new Border
        {
            Classes = { "Hero" },
            Child = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto"),
                ColumnSpacing = 14,
                Children = { badge, details, chevron }
            }
        };
        return hero;
    }

    private static Border CreateSignInPrompt()
    {
        var signIn = new Button
        {
            Content = S.SignInOrCreateAnAccount,
            Classes = { "Small" },
            HorizontalAlignment = HorizontalAlignment.Left,
            Margin = new Thickness(0, 4, 0, 0)
        };
        BindTo(signIn, Button.CommandProperty, "SignInCommand");

        var prompt = new Border
        {
            Classes = { "Soft" },
            Child = new StackPanel
            {
                Spacing = 6,
                Children =
                {
                    PlainText(S.SaveYourResultsAndProgress, "Strong"),
                    PlainText(S.BrowseEveryExamFreelySignIn, "Muted", "Small"),
                    signIn
                }
            }
        };
        // Only guests see the prompt; the nested button runs SignInCommand.
        BindTo(prompt, Visual.IsVisibleProperty, "IsGuest");
        return prompt;
    }

    /// <summary>
    /// The template ignores its arguments and builds a fresh view for each item. ItemsControl gives
    /// each item's container that item as its DataContext, so the view's bindings read the
    /// MessageItem.
    /// </summary>
    private ItemsControl CreateMessages()
    {
        var messages = new ItemsControl
        {
            ItemsPanel = new FuncTemplate<Panel?>(CreateMessagesPanel),
            ItemTemplate = new FuncDataTemplate<MessageItem>((_, _) => CreateMessageView())
        };
        BindTo(messages, ItemsControl.ItemsSourceProperty, "Messages");
        BindTo(messages, Visual.IsVisibleProperty, "HasMessages");
        return messages;
    }

    private static Button CreateResumeCard()
    {
        var resume = new Button
        {
            Classes = { "Small" },
            VerticalAlignment = VerticalAlignment.Center
        };
        // The button label comes from the view model.
        BindTo(resume, ContentControl.ContentProperty, "CarryOnButton");
        // The inner button and the outer card both run OpenCarryOnCommand, so either click leads
        // to the same action.
        BindTo(resume, Button.CommandProperty, "OpenCarryOnCommand");

        // The card's automation name reuses CarryOnTitle, the same text shown in bold.
        return CardButton("OpenCarryOnCommand", "CarryOnTitle", "HasCarryOn",
            CardRow(IconKind.Clock,
                Details(BoundText("CarryOnTitle", "Strong"), BoundText("CarryOnText", "Muted", "Small")),
                resume));
    }

    private Button CreateStreakCard()
    {
        var row = CardRow(IconKind.Flame,
            Details(BoundText("StreakTitle", "Strong"), BoundText("StreakText", "Muted", "Small")),
            CreateIcon(IconKind.ChevronRight, 18, "InkMutedBrush"));

        // One view per entry in Week, laid out by the panel factory, below the streak row.
        var weekDays = new ItemsControl
        {
            ItemsPanel = new FuncTemplate<Panel?>(CreateWeekDaysPanel),
            ItemTemplate = new FuncDataTemplate<WeekDayItem>((_, _) => CreateWeekDayView())
        };
        BindTo(weekDays, ItemsControl.ItemsSourceProperty, "Week");

        // The whole card, including the week strip, opens progress and is shown only while
        // HasProgress.
        return CardButton("OpenProgressCommand", "StreakDescription", "HasProgress",
            new StackPanel { Spacing = 10, Children = { row, weekDays } });
    }

    private static Button CreateWeekPlanCard()
    {
        return CardButton("OpenPlanCommand", "PlanDescription", "HasPlan",
            CardRow(IconKind.Check,
                Details(PlainText(S.ThisWeeksPlan, "Strong"), BoundText("PlanText", "Muted", "Small")),
                CreateIcon(IconKind.ChevronRight, 18, "InkMutedBrush")));
    }

    private static Button CreateReadinessCard()
    {
        return CardButton("OpenReadinessCommand", "ReadinessDescription", "HasReadiness",
            CardRow(IconKind.Trophy,
                Details(PlainText(S.HowReadyAmI, "Strong"), BoundText("ReadinessText", "Muted", "Small")),
                CreateIcon(IconKind.ChevronRight, 18, "InkMutedBrush")));
    }

    private static Button CreateDrillCard()
    {
        var status = BoundText("DrillWeekText", "Muted", "Small");
        // The weekly status line appears only when HasDrillWeek is true.
        BindTo(status, Visual.IsVisibleProperty, "HasDrillWeek");

        var start = new Button
        {
            Classes = { "Small" },
            VerticalAlignment = VerticalAlignment.Center
        };
        BindTo(start, ContentControl.ContentProperty, "DrillButtonText");
        BindTo(start, Visual.IsVisibleProperty, "CanStartDrill");
        BindTo(start, Button.CommandProperty, "OpenDrillCommand");

        var done = CreateIcon(IconKind.Check, 22, "GoldTextBrush");
        BindTo(done, Visual.IsVisibleProperty, "IsDrillDone");

        // The start button and the check icon both go into the trailing cell. CanStartDrill and
        // IsDrillDone decide which of them shows.
        return CardButton("OpenDrillCommand", "DrillDescription", "HasDrill",
            CardRow(IconKind.Bolt,
                Details(PlainText(S.TodaysDrill, "Strong"), BoundText("DrillText", "Muted", "Small"), status),
                start, done));
    }

    private static Button CreateMistakesCard()
    {
        var chevron = CreateIcon(IconKind.ChevronRight, 18, "InkMutedBrush");
        // Only the chevron depends on HasReviewDue; the card stays visible and clickable through
        // HasReview.
        BindTo(chevron, Visual.IsVisibleProperty, "HasReviewDue");

        return CardButton("OpenReviewCommand", "ReviewDescription", "HasReview",
            CardRow(IconKind.Review,
                Details(PlainText(S.WhatDidIGetWrong, "Strong"), BoundText("ReviewText", "Muted", "Small")),
                chevron));
    }

    private StackPanel CreateRecentResults()
    {
        var results = new ItemsControl
        {
            ItemsPanel = new FuncTemplate<Panel?>(CreateRecentResultsPanel),
            ItemTemplate = new FuncDataTemplate<RecentResultItem>((_, _) => CreateRecentResultView())
        };
        BindTo(results, ItemsControl.ItemsSourceProperty, "RecentResults");

        var section = new StackPanel
        {
            Spacing = 10,
            Children = { PlainText(S.JumpBackIn, "Section"), results }
        };
        // Hiding the section hides the heading along with the list.
        BindTo(section, Visual.IsVisibleProperty, "HasRecentResults");
        return section;
    }

    /// <summary>
    /// The visibility binding is added only when a path is given. Otherwise the button stays
    /// visible unless a caller binds it, as CardButton does.
    /// </summary>
    private static Button PlainButton(string command, string? isVisible = null)
    {
        var button = new Button { Classes = { "Plain" } };
        BindTo(button, Button.CommandProperty, command);
        if (isVisible != null)
        {
            BindTo(button, Visual.IsVisibleProperty, isVisible);
        }
        return button;
    }

    /// <summary>
    /// Cards have no single text label, so the automation name is bound to a view-model
    /// description.
    /// </summary>
    private static Button CardButton(string command, string automationName, string isVisible, Control body)
    {
        var button = PlainButton(command);
        BindTo(button, AutomationProperties.NameProperty, automationName);
        BindTo(button, Visual.IsVisibleProperty, isVisible);
        button.Content = new Border { Classes = { "Card" }, Child = body };
        return button;
    }

    /// <summary>
    /// Every trailing control goes into column 2, so several of them overlap in one cell rather
    /// than line up side by side. With none, the Auto column measures zero width.
    /// </summary>
    private static Grid CardRow(IconKind kind, Control details, params Control[] trailing)
    {
        var row = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto"),
            ColumnSpacing = 12
        };
        // The leading icon always uses the gold text brush at size 22, so all cards share one icon
        // style.
        row.Children.Add(CreateIcon(kind, 22, "GoldTextBrush"));

        Grid.SetColumn(details, 1);
        row.Children.Add(details);

        foreach (var item in trailing)
        {
            Grid.SetColumn(item, 2);
            row.Children.Add(item);
        }
        return row;
    }

    private static StackPanel Details(params Control[] lines)
    {
        var panel = new StackPanel
        {
            Spacing = 2,
            VerticalAlignment = VerticalAlignment.Center
        };
        // Lines are kept in argument order, so the first one passed is the title.
        panel.Children.AddRange(lines);
        return panel;
    }

    private static Icon CreateIcon(IconKind kind, double size, string brushKey)
    {
        var icon = new Icon
        {
            Kind = kind,
            Size = size,
            VerticalAlignment = VerticalAlignment.Center
        };
        // Bound, not set, so the icon picks up a new brush when the resource changes.
        BindResource(icon, Icon.ForegroundProperty, brushKey);
        return icon;
    }

    /// <summary>
    /// For fixed localized strings from S; the text is assigned once and is not bound.
    /// </summary>
    private static TextBlock PlainText(string text, params string[] classes)
    {
        var block = new TextBlock { Text = text };
        block.Classes.AddRange(classes);
        return block;
    }

    private static TextBlock BoundText(string path, params string[] classes)
    {
        var block = new TextBlock();
        BindTo(block, TextBlock.TextProperty, path);
        block.Classes.AddRange(classes);
        return block;
    }

    private static void BindTo(AvaloniaObject target, AvaloniaProperty property, string path)
    {
        // The path has no explicit source, so it resolves against the target's inherited
        // DataContext.
        target.Bind(property, new Binding(path));
    }

    private static void BindResource(Control target, AvaloniaProperty property, string key)
    {
        // The observable follows the control's resource lookup, so the value updates when the
        // resource under that key changes.
        target.Bind(property, target.GetResourceObservable(key));
    }

    /// <summary>
    /// Looks only at application-level resources, and only once. If there is no Application or the
    /// key is missing, the property silently keeps its current value.
    /// </summary>
    private static void SetStaticResource(AvaloniaObject target, AvaloniaProperty property, string key)
    {
        if (Application.Current is { } app && app.TryFindResource(key, out var value))
        {
            target.SetValue(property, value);
        }
    }
}
