/*
 * Keeps a back stack of screens for each sidebar section, an optional full-screen entry that hides
 * the sidebar, and a modal stack layered over both, exposing the visible views as bindable
 * properties. Public operations run on the Avalonia UI thread through Ui, hide the outgoing top,
 * change the stacks, then show the new top, so a view model gets its disappearing call before the
 * next one appears. While any modal is open, a non-tab route opens another modal and Back pops
 * one.
 */
using Avalonia.Controls;
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.ViewModels;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.DependencyInjection;

namespace GalneZo.Desktop.Services;

/// <summary>
/// Desktop navigation. Two things are swapped here: the content-stack top
/// (<see cref="Current"/>) and the selected sidebar section (<see cref="Section"/>).
/// Each section keeps its own back stack.
/// </summary>
public sealed partial class DesktopNavigator : ObservableObject, INavigator
{
    private readonly IServiceProvider _services;
    /// <summary>
    /// ShowSectionAsync seeds an empty section stack with a root screen created from the section
    /// name, and ResetToAsync drops every stack.
    /// </summary>
    private readonly Dictionary<string, Stack<ScreenEntry>> _sections = new();
    private readonly Stack<ScreenEntry> _modals = new();

    /// <summary>A screen covering the whole stage, over no section.</summary>
    private ScreenEntry? _fullScreen;

    [ObservableProperty] public partial Control? Current { get; private set; }
    [ObservableProperty] public partial Control? Modal { get; private set; }
    [ObservableProperty] public partial bool ShowSidebar { get; private set; }
    [ObservableProperty] public partial string Section { get; private set; } = "home";
    /// <summary>
    /// Recomputed only in ShowAsync: true when no full-screen entry is shown and the current
    /// section holds more than one entry. Modals do not change it.
    /// </summary>
    [ObservableProperty] public partial bool CanGoBack { get; private set; }

    public bool HasModal => Modal is not null;

    public DesktopNavigator(IServiceProvider services) => _services = services;

    partial void OnModalChanged(Control? value) => OnPropertyChanged(nameof(HasModal));

    public Task GoToAsync(string route, IReadOnlyDictionary<string, object?>? parameters = null) => Ui(async () =>
    {
        if (Routes.Tabs.Contains(route))
        {
            await ShowSectionAsync(route);
            return;
        }
        if (_modals.Count > 0)
        {
            await PushModalAsync(route, parameters);
            return;
        }
        // Pushing needs a section, so from a full-screen or initial state home's stack is put in
        // place first. Appear is false because the new entry covers it at once.
        if (!ShowSidebar)
            await ShowSectionAsync("home", appear: false);

        // The outgoing top stays in the stack under the new entry, so GoBackAsync can return to
        // it.
        await HideAsync(Top());
        var entry = Create(route, parameters);
        Stack(Section).Push(entry);
        await ShowAsync(entry);
    });

    public Task GoToTabAsync(string tabRoute) => Ui(async () =>
    {
        await CloseAllModalsAsync();
        await ShowSectionAsync(tabRoute);
    });

    public Task ResetToAsync(string route) => Ui(async () =>
    {
        await CloseAllModalsAsync();
        await HideAsync(Top());
        // The hide above runs before the stacks are dropped, so the old top still gets its
        // disappearing call.
        _sections.Clear();

        if (Routes.Tabs.Contains(route))
        {
            await ShowSectionAsync(route);
            return;
        }
        // A non-tab route becomes a full-screen entry outside any section stack, so GoBackAsync
        // cannot pop it.
        _fullScreen = Create(route, null);
        ShowSidebar = false;
        await ShowAsync(_fullScreen);
    });

    public Task GoBackAsync() => Ui(async () =>
    {
        if (_modals.Count > 0)
        {
            await PopModalAsync();
            return;
        }
        var stack = Stack(Section);
        // A section's root screen is never popped, so Back at the root does nothing.
        if (stack.Count <= 1)
            return;

        await HideAsync(stack.Pop());
        await ShowAsync(stack.Peek());
    });

    public Task ShowModalAsync(string route, IReadOnlyDictionary<string, object?>? parameters = null)
        => Ui(() => PushModalAsync(route, parameters));

    public Task CloseModalsAsync() => Ui(async () =>
    {
        var any = _modals.Count > 0;
        await CloseAllModalsAsync();
        // As when the last modal is popped, the screen beneath appears again, so a page that
        // opened the sign-in wall picks up the new session.
        if (any && Top() is { } top)
            await Appear(top);
    });

    public async Task BackRequestedAsync()
    {
        // The top modal, or else the top screen, decides first. If its HandleBack returns true, no
        // navigation happens. This check runs on the caller's thread, not through Ui.
        var top = _modals.Count > 0 ? _modals.Peek() : Top();
        if (top?.ViewModel.HandleBack() == true)
            return;
        await GoBackAsync();
    }

    public Task SelectSectionAsync(string section) => Ui(async () =>
    {
        await CloseAllModalsAsync();
        // Reselecting the visible section pops it to its root. Only the old top gets a
        // disappearing call and only the root an appearing call. Entries in between get neither.
        if (section == Section && ShowSidebar)
        {
            var stack = Stack(section);
            if (stack.Count > 1)
            {
                await HideAsync(stack.Peek());
                while (stack.Count > 1)
                    stack.Pop();
                await ShowAsync(stack.Peek());
            }
            return;
        }
        await ShowSectionAsync(section);
    });

    /// <param name="appear">False to put the section's top screen in place without raising its appearing event.</param>
    private async Task ShowSectionAsync(string section, bool appear = true)
    {
        await HideAsync(Top());
        _fullScreen = null;
        ShowSidebar = true;
        Section = section;
        var stack = Stack(section);
        if (stack.Count == 0)
            stack.Push(Create(section, null));

        // Without appear, CanGoBack keeps its previous value, since only ShowAsync recomputes it.
        if (appear)
            await ShowAsync(stack.Peek());
        else
            Current = stack.Peek().View;
    }

    private async Task PushModalAsync(string route, IReadOnlyDictionary<string, object?>? parameters)
    {
        // The covered modal stays on the stack. PopModalAsync gives it an appearing call once it
        // is uncovered.
        if (_modals.Count > 0)
            await Disappear(_modals.Peek());
        var entry = Create(route, parameters);
        _modals.Push(entry);
        Modal = entry.View;
        await Appear(entry);
    }

    private async Task PopModalAsync()
    {
        await Disappear(_modals.Pop());
        if (_modals.Count > 0)
        {
            Modal = _modals.Peek().View;
            await Appear(_modals.Peek());
        }
        else
        {
            // The screen beneath gets no disappearing call when the first modal opens, but it does
            // get an appearing call here when the last modal closes.
            Modal = null;
            var top = Top();
            if (top is not null)
                await Appear(top);
        }
    }

    private async Task CloseAllModalsAsync()
    {
        // Modals close top first, each with a disappearing call. Nothing is shown afterward, so
        // callers decide whether the screen beneath appears.
        while (_modals.Count > 0)
            await Disappear(_modals.Pop());
        Modal = null;
    }

    /// <summary>The top screen, in the current section or over the whole stage.</summary>
    private ScreenEntry? Top() => _fullScreen ?? (ShowSidebar && Stack(Section).Count > 0 ? Stack(Section).Peek() : null);

    private Stack<ScreenEntry> Stack(string section)
    {
        if (!_sections.TryGetValue(section, out var stack))
        {
            stack = new Stack<ScreenEntry>();
            _sections[section] = stack;
        }
        return stack;
    }

    private ScreenEntry Create(string route, IReadOnlyDictionary<string, object?>? parameters)
    {
        // The view model is resolved from the service provider. The view is built by Activator, so
        // it needs a public parameterless constructor.
        var (viewType, vmType) = ScreenRegistry.For(route);
        var viewModel = (ViewModelBase)_services.GetRequiredService(vmType);
        var view = (Control)Activator.CreateInstance(viewType)!;
        view.DataContext = viewModel;
        // Parameters are applied after the DataContext is set and before any appearing call, so
        // OnAppearingAsync can read them.
        if (parameters is not null)
            viewModel.ApplyParameters(parameters);
        return new ScreenEntry(route, view, viewModel);
    }

    private async Task ShowAsync(ScreenEntry entry)
    {
        Current = entry.View;
        CanGoBack = _fullScreen is null && Stack(Section).Count > 1;
        await Appear(entry);
    }

    private async Task HideAsync(ScreenEntry? entry)
    {
        if (entry is not null)
            await Disappear(entry);
    }

    /// <summary>
    /// Exceptions from lifecycle hooks are swallowed, so a failing view model cannot halt a stack
    /// change partway.
    /// </summary>
    private static async Task Appear(ScreenEntry entry)
    {
        try { await entry.ViewModel.OnAppearingAsync(); } catch (Exception) { }
    }

    private static async Task Disappear(ScreenEntry entry)
    {
        try { await entry.ViewModel.OnDisappearingAsync(); } catch (Exception) { }
    }

    /// <summary>Buttons call this on the UI thread; async continuations may not.</summary>
    private static Task Ui(Func<Task> action)
        => Avalonia.Threading.Dispatcher.UIThread.CheckAccess()
            ? action()
            : Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(action);
}
