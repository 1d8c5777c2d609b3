/*
 * Builds the "Me" screen in code as a scroll viewer around one stack of cards and sections. Texts,
 * commands and visibility all bind by path name to the view's data context. The static helpers
 * build the repeated pieces: captions, dividers, cards, section headers, navigation rows and theme
 * buttons. The theme button styles are added before the tree is built, and the name scope is
 * attached at the end.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Localization;
using GalneZo.Desktop.Controls;

namespace GalneZo.Desktop.Views;

public partial class MeView : UserControl
{
    /// <summary>
    /// SetNameScope and Complete run last, after "Scroller" is registered.
    /// </summary>
    private void InitializeComponent()
    {
        var scope = new NameScope();

        Styles.Add(ButtonStyle("T1IsSystemThemeBase", null, "InkBrush"));
        Styles.Add(ButtonStyle("T1IsSystemTheme", "InkBrush", "InkInverseBrush"));
        Styles.Add(ButtonStyle("T3IsLightThemeBase", null, "InkBrush"));
        Styles.Add(ButtonStyle("T3IsLightTheme", "InkBrush", "InkInverseBrush"));
        Styles.Add(ButtonStyle("T5IsDarkThemeBase", null, "InkBrush"));
        Styles.Add(ButtonStyle("T5IsDarkTheme", "InkBrush", "InkInverseBrush"));

        var root = new StackPanel
        {
            Margin = new Thickness(20, 24, 20, 32),
            Spacing = 18,
            MaxWidth = 720
        };
        var scroller = new ScrollViewer { Name = "Scroller", Content = root };
        scope.Register("Scroller", scroller);
        Content = scroller;

        root.Children.Add(Caption(S.Me, "Title"));

        // Signed-in profile card
        var initials = BoundText("Initials");
        initials.FontWeight = FontWeight.ExtraBold;
        initials.FontSize = 20;
        initials.HorizontalAlignment = HorizontalAlignment.Center;
        initials.VerticalAlignment = VerticalAlignment.Center;
        initials.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension("GoldTextBrush"));

        var avatar = new Border
        {
            Width = 56,
            Height = 56,
            BorderThickness = new Thickness(0),
            CornerRadius = new CornerRadius(28),
            VerticalAlignment = VerticalAlignment.Center,
            Child = initials
        };
        avatar.Bind(Border.BackgroundProperty, new DynamicResourceExtension("GoldSoftBrush"));

        var subtitle = BoundText("JoinedText", "Muted", "Small");
        ShowWhen(subtitle, "HasJoined");

        var identity = new StackPanel { Spacing = 2, VerticalAlignment = VerticalAlignment.Center };
        Grid.SetColumn(identity, 1);
        identity.Children.Add(BoundText("Name", "Heading"));
        identity.Children.Add(BoundText("Email", "Muted", "Small"));
        identity.Children.Add(subtitle);

        var profileGrid = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,*"), ColumnSpacing = 14 };
        profileGrid.Children.Add(avatar);
        profileGrid.Children.Add(identity);

        var profileCard = new Border { Padding = new Thickness(16), Child = profileGrid };
        profileCard.Classes.Add("Card");
        ShowWhen(profileCard, "IsSignedIn");
        root.Children.Add(profileCard);

        // Guest prompt
        var signIn = new Button
        {
            Content = S.SignInOrCreateAnAccount,
            HorizontalAlignment = HorizontalAlignment.Stretch
        };
        signIn.Bind(Button.CommandProperty, new Binding("SignInCommand"));

        var heroPanel = new StackPanel { Spacing = 10 };
        heroPanel.Children.Add(Caption(S.YoureBrowsingAsAGuest, "Heading", "OnHero"));
        heroPanel.Children.Add(Caption(S.SignInToTakePapersKeep, "OnHero"));
        heroPanel.Children.Add(signIn);

        var hero = new Border { Child = heroPanel };
        hero.Classes.Add("Hero");
        ShowWhen(hero, "IsGuest");
        root.Children.Add(hero);

        // Plan
        var planText = new StackPanel { Spacing = 2 };
        planText.Children.Add(Caption(S.Plan, "Muted", "Small"));
        planText.Children.Add(BoundText("PlanText", "Strong"));
        planText.Children.Add(BoundText("PlanSubText", "Muted", "Small"));

        var planGrid = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto"), MinHeight = 56 };
        planGrid.Children.Add(planText);
        planGrid.Children.Add(Chevron(1));

        var planButton = new Button { Margin = new Thickness(16, 12, 16, 12), Content = planGrid };
        planButton.Classes.Add("Plain");
        planButton.Bind(Button.CommandProperty, new Binding("OpenPlansCommand"));
        planButton.Bind(AutomationProperties.NameProperty, new Binding("PlanDescription"));
        root.Children.Add(Card(planButton));

        // Reminders
        var reminderText = new StackPanel
        {
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(0, 8, 0, 8)
        };
        reminderText.Children.Add(Caption(S.DailyStudyReminder));
        reminderText.Children.Add(Caption(S.SetOnThisPhoneSkippedOn, "Muted", "Small"));

        var reminderSwitch = new ToggleSwitch { VerticalAlignment = VerticalAlignment.Center };
        Grid.SetColumn(reminderSwitch, 1);
        reminderSwitch.Bind(ToggleButton.IsCheckedProperty, new Binding("ReminderOn"));
        AutomationProperties.SetName(reminderSwitch, S.DailyStudyReminder);

        var reminderRow = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            Margin = new Thickness(16, 0, 16, 0),
            MinHeight = 56
        };
        reminderRow.Children.Add(reminderText);
        reminderRow.Children.Add(reminderSwitch);

        var timeLabel = Caption(S.Time);
        timeLabel.VerticalAlignment = VerticalAlignment.Center;

        var timePicker = new TimePicker { VerticalAlignment = VerticalAlignment.Center };
        Grid.SetColumn(timePicker, 1);
        timePicker.Bind(TimePicker.SelectedTimeProperty, new Binding("ReminderTime"));
        AutomationProperties.SetName(timePicker, S.ReminderTime);

        var timeRow = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            Margin = new Thickness(16, 0, 16, 0),
            MinHeight = 56
        };
        ShowWhen(timeRow, "ReminderOn");
        timeRow.Children.Add(timeLabel);
        timeRow.Children.Add(timePicker);

        var reminderRows = new StackPanel();
        reminderRows.Children.Add(reminderRow);
        reminderRows.Children.Add(Divider("ReminderOn"));
        reminderRows.Children.Add(timeRow);

        var reminders = Section(S.Reminders, Card(reminderRows));
        ShowWhen(reminders, "HasReminders");
        root.Children.Add(reminders);

        // Language
        var languages = new ComboBox { DisplayMemberBinding = new Binding("Name") };
        languages.Bind(ItemsControl.ItemsSourceProperty, new Binding("LanguageItems"));
        languages.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("SelectedLanguage"));
        AutomationProperties.SetName(languages, S.Language);

        var languageField = new Border { Child = languages };
        languageField.Classes.Add("Field");
        root.Children.Add(Section(S.Language, languageField));

        // Appearance
        var themeGrid = new Grid { ColumnDefinitions = new ColumnDefinitions("*,*,*"), ColumnSpacing = 4 };
        themeGrid.Children.Add(ThemeButton(S.System, ThemeChoice.System, 0, "T1IsSystemTheme", "IsSystemTheme"));
        themeGrid.Children.Add(ThemeButton(S.Light, ThemeChoice.Light, 1, "T3IsLightTheme", "IsLightTheme"));
        themeGrid.Children.Add(ThemeButton(S.Dark, ThemeChoice.Dark, 2, "T5IsDarkTheme", "IsDarkTheme"));

        var themeCard = new Border
        {
            Padding = new Thickness(4),
            CornerRadius = new CornerRadius(14),
            Child = themeGrid
        };
        themeCard.Classes.Add("Card");
        root.Children.Add(Section(S.Appearance, themeCard));

        // Account
        var preparingLabel = Caption(S.PreparingFor);
        preparingLabel.VerticalAlignment = VerticalAlignment.Center;

        var targetExam = BoundText("MyExamText", "Muted", "Small");
        Grid.SetColumn(targetExam, 1);
        targetExam.VerticalAlignment = VerticalAlignment.Center;
        targetExam.Margin = new Thickness(0, 0, 6, 0);

        var targetGrid = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto,Auto"), MinHeight = 56 };
        targetGrid.Children.Add(preparingLabel);
        targetGrid.Children.Add(targetExam);
        targetGrid.Children.Add(Chevron(2));

        var targetButton = new Button { Margin = new Thickness(16, 0, 16, 0), Content = targetGrid };
        targetButton.Classes.Add("Plain");
        targetButton.Bind(Button.CommandProperty, new Binding("ChangeMyExamCommand"));
        ShowWhen(targetButton, "ShowMyExam");

        var timeZoneLabel = Caption(S.TimeZone);
        timeZoneLabel.VerticalAlignment = VerticalAlignment.Center;

        var timeZoneValue = BoundText("TimeZoneText", "Muted", "Small");
        Grid.SetColumn(timeZoneValue, 1);
        timeZoneValue.VerticalAlignment = VerticalAlignment.Center;

        var timeZoneRow = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            Margin = new Thickness(16, 0, 16, 0),
            MinHeight = 56
        };
        timeZoneRow.Bind(AutomationProperties.NameProperty, new Binding("TimeZoneDescription"));
        timeZoneRow.Children.Add(timeZoneLabel);
        timeZoneRow.Children.Add(timeZoneValue);

        var accountRows = new StackPanel();
        accountRows.Children.Add(targetButton);
        accountRows.Children.Add(Divider("ShowMyExam"));
        accountRows.Children.Add(NavRow(S.EditProfile, "EditProfileCommand"));
        accountRows.Children.Add(Divider());
        accountRows.Children.Add(NavRow(S.ChangePassword, "ChangePasswordCommand"));
        accountRows.Children.Add(Divider());
        accountRows.Children.Add(NavRow(S.MyResults, "OpenResultsCommand"));
        accountRows.Children.Add(Divider("ShowOffline"));
        accountRows.Children.Add(NavRow(S.OfflinePapers, "OpenOfflineCommand", "ShowOffline"));
        accountRows.Children.Add(Divider());
        accountRows.Children.Add(NavRow(S.StreaksAndGoals, "OpenProgressCommand"));
        accountRows.Children.Add(Divider("ShowLeaderboard"));
        accountRows.Children.Add(NavRow(S.Leaderboard, "OpenLeaderboardCommand", "ShowLeaderboard"));
        accountRows.Children.Add(Divider("ShowInvites"));
        accountRows.Children.Add(NavRow(S.InviteFriends, "OpenInviteCommand", "ShowInvites"));
        accountRows.Children.Add(Divider());
        accountRows.Children.Add(timeZoneRow);

        var account = Section(S.Account, Card(accountRows));
        ShowWhen(account, "IsSignedIn");
        root.Children.Add(account);

        // Community
        var communityRows = new StackPanel();
        communityRows.Children.Add(NavRow(S.GroupsAndPosts, "OpenCommunityCommand"));
        communityRows.Children.Add(Divider());
        communityRows.Children.Add(NavRow(S.Competitions, "OpenCompetitionsCommand"));
        root.Children.Add(Section(S.Community, Card(communityRows)));

        // Help
        var helpRows = new StackPanel();
        helpRows.Children.Add(NavRow(S.SendFeedback, "SendFeedbackCommand"));
        helpRows.Children.Add(Divider());
        helpRows.Children.Add(NavRow(S.PrivacyPolicy, "OpenPrivacyCommand"));
        helpRows.Children.Add(Divider());
        helpRows.Children.Add(NavRow(S.TermsOfUse, "OpenTermsCommand"));
        root.Children.Add(Section(S.Help, Card(helpRows)));

        var error = BoundText("ErrorMessage");
        ShowWhen(error, "HasError");
        error.Classes.Add("Error");
        root.Children.Add(error);

        // Sign out / delete
        var signOut = new Button { Content = S.SignOut, HorizontalAlignment = HorizontalAlignment.Stretch };
        signOut.Classes.Add("Outline");
        signOut.Bind(Button.CommandProperty, new Binding("SignOutCommand"));

        var deleteAccount = new Button { Content = S.DeleteAccount, HorizontalAlignment = HorizontalAlignment.Stretch };
        deleteAccount.Classes.Add("TextMuted");
        deleteAccount.Bind(Button.CommandProperty, new Binding("DeleteAccountCommand"));

        var sessionActions = new StackPanel { Spacing = 4 };
        ShowWhen(sessionActions, "IsSignedIn");
        sessionActions.Children.Add(signOut);
        sessionActions.Children.Add(deleteAccount);
        root.Children.Add(sessionActions);

        var version = BoundText("VersionText", "Muted", "Small");
        version.HorizontalAlignment = HorizontalAlignment.Center;
        root.Children.Add(version);

        NameScope.SetNameScope(this, scope);
        scope.Complete();
    }

    /// <summary>
    /// Matches buttons carrying the given class. Colors come from dynamic resources, so a theme
    /// switch repaints them without rebuilding the view.
    /// </summary>
    static Style ButtonStyle(string className, string? background, string foreground)
    {
        var style = new Style(x => x.OfType<Button>().Class(className));
        // A null background adds no setter, so the background comes from other styles, such as the
        // "Text" class.
        if (background != null)
            style.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension(background)));
        // Foreground is always set, unlike the background.
        style.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension(foreground)));
        return style;
    }

    /// <summary>
    /// Shows fixed text, where BoundText takes its text from a binding path instead.
    /// </summary>
    static TextBlock Caption(string text, params string[] classes)
    {
        var block = new TextBlock { Text = text };
        block.Classes.AddRange(classes);
        return block;
    }

    static TextBlock BoundText(string path, params string[] classes)
    {
        var block = new TextBlock();
        block.Bind(TextBlock.TextProperty, new Binding(path));
        block.Classes.AddRange(classes);
        return block;
    }

    /// <summary>
    /// The path should resolve to a bool on the data context, because it drives IsVisible directly.
    /// </summary>
    static void ShowWhen(Control control, string path)
        => control.Bind(Visual.IsVisibleProperty, new Binding(path));

    /// <summary>
    /// The column must exist in the parent grid's column definitions.
    /// </summary>
    static Icon Chevron(int column)
    {
        var icon = new Icon
        {
            Kind = IconKind.ChevronRight,
            Size = 18,
            VerticalAlignment = VerticalAlignment.Center
        };
        // In a "*,Auto" grid, column 1 places the icon at the right edge. The exam row uses column
        // 2 because it has three columns.
        Grid.SetColumn(icon, column);
        icon.Bind(Icon.ForegroundProperty, new DynamicResourceExtension("InkMutedBrush"));
        return icon;
    }

    /// <summary>
    /// Pass the same path as the row that follows, so hiding that row doesn't leave two dividers
    /// stacked together.
    /// </summary>
    static Border Divider(string? visibleWhen = null)
    {
        var divider = new Border();
        divider.Classes.Add("Divider");
        // Without a path the divider is always shown.
        if (visibleWhen != null)
            ShowWhen(divider, visibleWhen);
        return divider;
    }

    static Border Card(Control child)
    {
        // Zero padding lets each row supply its own 16-pixel side margins.
        var card = new Border { Padding = new Thickness(0), Child = child };
        card.Classes.Add("Card");
        return card;
    }

    static StackPanel Section(string title, Control body)
    {
        var section = new StackPanel { Spacing = 8 };
        section.Children.Add(Caption(title, "Section"));
        section.Children.Add(body);
        return section;
    }

    static Button NavRow(string text, string command, string? visibleWhen = null)
    {
        var label = Caption(text);
        label.VerticalAlignment = VerticalAlignment.Center;

        // MinHeight 56 matches the other rows, so navigation and setting rows line up in height.
        var grid = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto"), MinHeight = 56 };
        grid.Children.Add(label);
        grid.Children.Add(Chevron(1));

        var button = new Button { Margin = new Thickness(16, 0, 16, 0), Content = grid };
        button.Classes.Add("Plain");
        button.Bind(Button.CommandProperty, new Binding(command));
        if (visibleWhen != null)
            ShowWhen(button, visibleWhen);
        return button;
    }

    static Button ThemeButton(string text, ThemeChoice choice, int column, string selectedClass, string selectedPath)
    {
        var button = new Button
        {
            Content = text,
            CornerRadius = new CornerRadius(10),
            CommandParameter = choice,
            HorizontalAlignment = HorizontalAlignment.Stretch
        };
        // Columns 0, 1 and 2 of a "*,*,*" grid give the three buttons equal widths.
        Grid.SetColumn(button, column);
        // All three buttons share one command; the ThemeChoice in CommandParameter tells them
        // apart.
        button.Bind(Button.CommandProperty, new Binding("PickThemeCommand"));
        button.Classes.Add("Text");
        // The "Base" class is always present, and the selected class is toggled by the binding.
        // Both styles are added in base-then-selected order in InitializeComponent, so the later
        // selected style's foreground wins when both match.
        button.Classes.Add(selectedClass + "Base");
        // The class is present only while the bound path is true. For example, when IsDarkTheme is
        // true the button gains "T5IsDarkTheme" and picks up the InkBrush background with the
        // InkInverseBrush foreground.
        button.BindClass(selectedClass, new Binding(selectedPath), null);
        return button;
    }
}
