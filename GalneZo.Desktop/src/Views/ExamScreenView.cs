/*
 * Builds the exam screen's item templates in code and keeps an embedded web answer editor in step
 * with the view model. The gap template lays out a numbered text box per blank, and the choice
 * template lays out a card with a prompt and a combo box, each bound by property name to its row
 * object. A poll tick reads the editor's state script and hands the answer to the view model. The
 * `_editorVersion` field is shared across ticks so that an unchanged state is not sent again.
 */
using System;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Threading;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.ViewModels;
using GalneZo.AppCore.Exam;

namespace GalneZo.Desktop.Views;

public partial class ExamScreenView : UserControl
{
    private static readonly FuncTemplate<Panel?> QuestionListPanel = new(() => new StackPanel { Spacing = 10 });

    private static readonly FuncTemplate<Panel?> GapListPanel = new(() => new StackPanel { Spacing = 10 });

    private static readonly FuncTemplate<Panel?> ChoiceListPanel = new(() => new StackPanel { Spacing = 8 });

    private static readonly FuncDataTemplate<object> GapTemplate = new((_, _) =>
    {
        var number = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Width = 40 };
        // The format wraps the number in brackets, so a Number of 2 shows as "(2)".
        number.Bind(TextBlock.TextProperty, new Binding("Number") { StringFormat = "({0})" });
        number.Classes.Add("Strong");

        var input = new TextBox { PlaceholderText = S.TypeTheMissingWord };
        input.Bind(TextBox.TextProperty, new Binding("Value"));
        input.Bind(AutomationProperties.NameProperty, new Binding("Label"));

        var field = new Border { Child = input };
        field.Classes.Add("Field");
        // The field goes in the star column, so it takes whatever width the 40-wide number column
        // leaves.
        Grid.SetColumn(field, 1);

        return new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("Auto,*"),
            ColumnSpacing = 10,
            Children = { number, field }
        };
    });

    private static readonly FuncDataTemplate<object> ChoiceTemplate = new((_, _) =>
    {
        var prompt = new TextBlock();
        prompt.Bind(TextBlock.TextProperty, new Binding("Text"));
        prompt.Classes.Add("Strong");

        var choices = new ComboBox
        {
            FontWeight = FontWeight.Normal,
            HorizontalAlignment = HorizontalAlignment.Stretch
        };
        choices.Bind(ItemsControl.ItemsSourceProperty, new Binding("Choices"));
        choices.Bind(SelectingItemsControl.SelectedIndexProperty, new Binding("SelectedIndex"));
        choices.Bind(AutomationProperties.NameProperty, new Binding("Text"));
        // Binding to the resource observable makes the text colour follow InkBrush whenever that
        // resource changes.
        choices.Bind(TemplatedControl.ForegroundProperty, choices.GetResourceObservable("InkBrush"));

        var card = new Border
        {
            Padding = new Thickness(14, 10),
            Child = new StackPanel
            {
                Spacing = 4,
                Children = { prompt, choices }
            }
        };
        card.Classes.Add("Card");
        return card;
    });

    private void OnEditorPollTick(object? sender, EventArgs e)
    {
        // The task is discarded, so the tick handler returns before the script call completes.
        _ = PullEditorState();
    }

    private async System.Threading.Tasks.Task PullEditorState()
    {
        try
        {
            // The script yields an empty string when the page has no editor object.
            var state = await _editorWeb!.InvokeScript("window.MinovoEditor ? MinovoEditor.state() : ''");
            // A state is acted on only when it parses and its version differs from the last one
            // seen. For example, two ticks both reading version 3 forward the answer at most once.
            if (AnswerEditor.TryReadState(state, out var version, out var answer) && version != _editorVersion)
            {
                _editorVersion = version;
                // A version of 0 is recorded but its answer is not forwarded.
                if (version > 0) { _vm!.SetEditorAnswer(answer); }
            }
        }
        catch (Exception)
        {
        }
    }
}
