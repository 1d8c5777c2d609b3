using System;
using System.ComponentModel;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using Microsoft.Extensions.DependencyInjection;
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.ViewModels;

namespace GalneZo.Desktop.Views;

public partial class ExamScreenView : UserControl
{
    private ExamScreenViewModel? _vm;
    private DispatcherTimer? _editorPoll;
    private NativeWebView? _editorWeb;
    private int _editorVersion;
    private readonly Services.Dialogs _dialogs = App.Services.GetRequiredService<Services.Dialogs>();
    private readonly Services.DesktopNavigator _navigator = App.Services.GetRequiredService<Services.DesktopNavigator>();

    public ExamScreenView()
    {
        InitializeComponent();
        ChoiceList.ItemsPanel = ChoiceListPanel;
        ChoiceList.ItemTemplate = new FuncDataTemplate<ChoiceItem>((_, _) => BuildOptionCard());
        PickRowList.ItemsPanel = QuestionListPanel;
        PickRowList.ItemTemplate = ChoiceTemplate;
        OrderList.ItemsPanel = ReorderCardsPanel;
        OrderList.ItemTemplate = ReorderCardTemplate;
        BlankList.ItemsPanel = GapListPanel;
        BlankList.ItemTemplate = GapTemplate;
        MapList.ItemsPanel = new FuncTemplate<Panel?>(MapCellTiles.BuildPanel);
        MapList.ItemTemplate = new FuncDataTemplate<MapCell>((_, _) => MapCellTiles.BuildTile());
        // Registered on the tunnel route so keys are decided here before the focused child
        // handles them.
        AddHandler(KeyDownEvent, OnPreviewKeyDown, RoutingStrategies.Tunnel);
        // Only ShowEditor starts the timer again, so reattaching does not resume polling.
        DetachedFromVisualTree += (_, _) => _editorPoll?.Stop();
        // A native web view is drawn above every Avalonia layer, so it steps aside while a dialog
        // or a modal is open over the screen.
        PropertyChangedEventHandler cover = (_, _) => Dispatcher.UIThread.Post(ShowWebViewsUnlessCovered);
        AttachedToVisualTree += (_, _) => { _dialogs.PropertyChanged += cover; _navigator.PropertyChanged += cover; };
        DetachedFromVisualTree += (_, _) => { _dialogs.PropertyChanged -= cover; _navigator.PropertyChanged -= cover; };
        DataContextChanged += (_, _) =>
        {
            // Detach from the previous view model so its changes no longer rebuild this view.
            if (_vm is not null) _vm.PropertyChanged -= OnViewModelChanged;
            _vm = DataContext as ExamScreenViewModel;
            if (_vm is not null)
            {
                _vm.PropertyChanged += OnViewModelChanged;
                // Render once for the new view model, because change events only cover later
                // updates.
                ShowRichHtml();
                ShowMedia();
                ShowEditor();
            }
        };
    }

    private void OnViewModelChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Posting queues each rebuild onto the UI thread, so controls are only touched there
        // whatever thread raised the change.
        if (e.PropertyName is nameof(ExamScreenViewModel.MediaUrl)
            or nameof(ExamScreenViewModel.IsVideoQuestion))
            Dispatcher.UIThread.Post(ShowMedia);
        if (e.PropertyName is nameof(ExamScreenViewModel.QuestionHtml)
            or nameof(ExamScreenViewModel.IsRichHtml))
            Dispatcher.UIThread.Post(ShowRichHtml);
        // Re-mount the editor when the page changes. A redrawn question may drop the focused
        // control, and the screen then takes the keys itself.
        if (e.PropertyName == nameof(ExamScreenViewModel.EditorPage))
            Dispatcher.UIThread.Post(() => { ShowEditor(); if (!IsKeyboardFocusWithin) Focus(); });
        if (e.PropertyName is nameof(ExamScreenViewModel.IsMapOpen) or nameof(ExamScreenViewModel.IsReportOpen))
            Dispatcher.UIThread.Post(ShowWebViewsUnlessCovered);
    }

    /// <summary>Hides the web views while the question map, the report form, a dialog or a modal covers them.</summary>
    private void ShowWebViewsUnlessCovered()
    {
        var covered = _vm is { IsMapOpen: true } or { IsReportOpen: true }
            || _dialogs.IsOpen || _navigator.HasModal;
        foreach (var host in new[] { EditorHost, RichHost, MediaHost })
            if (host.Content is NativeWebView web) web.IsVisible = !covered;
    }

    /// <summary>
    /// Mounts the rich-text essay editor in a native WebView when available;
    /// otherwise the plain long-text field is shown.
    /// </summary>
    private void ShowEditor()
    {
        // Stop the previous timer first, or its closure would keep polling the discarded web view
        // and writing into the view model.
        _editorPoll?.Stop();
        EditorHost.Content = null;

        var vm = _vm;
        var rich = UseWebView && vm?.IsRichText == true;
        EditorFrame.IsVisible = rich;
        // When neither flag holds, both editor surfaces stay hidden.
        LongTextField.IsVisible = vm?.IsLongText == true && !rich;

        if (!rich) return;

        var dark = (Application.Current?.ActualThemeVariant
                    ?? Avalonia.Styling.ThemeVariant.Light)
                   == Avalonia.Styling.ThemeVariant.Dark;
        try
        {
            var web = new NativeWebView { MinHeight = 320, Height = 360 };
            EditorHost.Content = _editorWeb = web;
            web.NavigateToString(vm!.EditorHtml(dark), null);

            // The counter resets for the new editor. The page counts its changes from 0, and
            // PullEditorState passes on only a newer count.
            _editorVersion = 0;
            _editorPoll = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(1),
            };
            _editorPoll.Tick += OnEditorPollTick;
            _editorPoll.Start();
        }
        catch (Exception)
        {
            // If the web view cannot be created, the plain field takes over and no poll starts.
            EditorFrame.IsVisible = false;
            LongTextField.IsVisible = true;
        }
    }

    private void ShowMedia()
    {
        MediaHost.Content = null;
        var url = _vm?.MediaUrl;
        if (string.IsNullOrEmpty(url)) return;

        // Audio/video are played in place through the native WebView.
        if (UseWebView)
        {
            try
            {
                var dark = (Application.Current?.ActualThemeVariant
                            ?? Avalonia.Styling.ThemeVariant.Light)
                           == Avalonia.Styling.ThemeVariant.Dark;
                var bg = dark ? "#15120B" : "#F8F5EC";
                // Encoding keeps quotes in the URL from ending the src attribute.
                var src = WebUtility.HtmlEncode(url);
                var media = _vm!.IsVideoQuestion
                    ? $"<video controls preload=\"metadata\" src=\"{src}\" "
                      + "style=\"width:100%;max-height:360px;border-radius:12px\"></video>"
                    : $"<audio controls preload=\"metadata\" src=\"{src}\" "
                      + "style=\"width:100%\"></audio>";
                // The 380 height leaves room for the video's 360px max-height plus controls.
                var player = new NativeWebView { Height = _vm.IsVideoQuestion ? 380 : 64 };
                MediaHost.Content = player;
                player.NavigateToString(
                    $"<html><body style=\"margin:0;background:{bg}\">{media}</body></html>", null);
                // Return only once the player is mounted. Any exception falls through to the
                // open-in-browser button.
                return;
            }
            catch (Exception) { }
        }

        // No playable surface on this platform — fall back to opening the
        // original so the candidate is never stuck.
        var play = new Button
        {
            Content = _vm!.IsVideoQuestion
                ? Loc.T("Watch the video")
                : Loc.T("Play the recording"),
            Classes = { "OutlineStrong" },
            HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Left,
        };
        play.Click += async (_, _) =>
            await App.Services.GetRequiredService<IPlatformInfo>()
                .OpenBrowserAsync(new Uri(url));
        MediaHost.Content = play;
    }

    private void ShowRichHtml()
    {
        RichHost.Content = null;
        if (_vm is not { IsRichHtml: true }) return;

        // Dark mode gets a dark document surface so the text lands light
        // on dark instead of black on dark.
        var dark = (Application.Current?.ActualThemeVariant
                    ?? Avalonia.Styling.ThemeVariant.Light)
                   == Avalonia.Styling.ThemeVariant.Dark;
        var inkClr = dark ? "#F3EDDC" : "#241E0C";
        var sheet = dark ? "#15120B" : "#F8F5EC";
        var edge = dark ? "#3A3322" : "#E6DFCC";
        // Scrolling is hidden because FitAsync grows the control to the document height instead.
        var html = $"<html><head><meta charset=\"utf-8\">\n<style>\n"
                   + $"  html, body {{ margin:0; padding:2px; background:{sheet}; color:{inkClr}; font: 16px/1.45 \"Plus Jakarta Sans\", \"Segoe UI\", sans-serif; overflow:hidden; }}\n"
                   + "  table { border-collapse: collapse; width: 100%; margin: 8px 0; }\n"
                   + $"  td, th {{ border: 1px solid {edge}; padding: 6px 8px; text-align: left; vertical-align: top; }}\n"
                   + "  img, svg { max-width: 100%; height: auto; }\n"
                   + $"</style></head><body>{_vm.QuestionHtml}</body></html>";

        if (!UseWebView)
        {
            RichHost.Content = new Controls.HtmlText { Html = _vm.QuestionHtml };
            return;
        }

        try
        {
            var web = new NativeWebView { Height = 160 };
            web.NavigationCompleted += async (_, _) =>
            {
                await FitAsync(web);
                // A second measure after 600 ms picks up content that grows after the first fit.
                await Task.Delay(600); await FitAsync(web);
            };
            RichHost.Content = web;
            web.NavigateToString(html, null);
        }
        catch (Exception)
        {
            RichHost.Content = new Controls.HtmlText { Html = _vm.QuestionHtml };
        }
    }

    /// <summary>Grow the in-tree WebView to its document's real height.</summary>
    private static async Task FitAsync(NativeWebView web)
    {
        try
        {
            var raw = await web.InvokeScript(
                "Math.ceil(document.body.getBoundingClientRect().height)");
            // Keep the fallback height unless the page reports a real one.
            if (double.TryParse(raw?.Trim('"'), NumberStyles.Float,
                    CultureInfo.InvariantCulture, out var h) && h > 0)
                web.Height = Math.Clamp(h + 8, 60, 6000);
        }
        catch (Exception) { /* keep the generous fallback height */ }
    }

    /// <summary>
    /// Whether rich content, media and the essay editor are hosted in the
    /// native WebView.
    /// </summary>
    public static bool UseWebView { get; set; } = true;
}
