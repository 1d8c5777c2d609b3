/*
 * Desktop root view model that wires a DesktopNavigator to a cached select command, exposes one
 * flag per top-level page for view bindings, and supplies the page tree that the base AppModel
 * navigates over.
 */
using GalneZo.AppCore;
using GalneZo.AppCore.ViewModels;
using GalneZo.AppCore.ViewModels.Exams;
using GalneZo.Assets;
using GalneZo.Client;
using GalneZo.Desktop.Links;
using GalneZo.Desktop.Services;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Styling;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace GalneZo.Desktop;

public sealed class MainWindowViewModel(MinovoApi api, LanguageStore language, RemoteStore remote, Dialogs dialogs) : AppModel(language, remote, dialogs)
{
    AsyncRelayCommand<string>? selectCommand;

    public DesktopNavigator Navigator { get; } = new();
    /// <summary>
    /// Created on first read and then reused, so every binding shares one command; it runs
    /// Navigator.SelectAsync with the string parameter and asks Navigator.Allow whether it may run.
    /// </summary>
    public IAsyncRelayCommand<string> SelectCommand => selectCommand ??= new AsyncRelayCommand<string>(Navigator.SelectAsync, Navigator.Allow);
    public Dialogs Dialogs { get; } = dialogs;
    public bool IsHome => Kind == NavigationKind.Home;
    public bool IsExams => Kind == NavigationKind.Exams;
    public bool IsResults => Kind == NavigationKind.Results;
    public bool IsMe => Kind == NavigationKind.Me;

    /// <summary>
    /// Expression-bodied, so each read builds a fresh tree: an unnamed root with four children,
    /// each passing its NavigationName as both name arguments.
    /// </summary>
    protected override NavigationNode Pages =>
        new NavigationNode(NavigationKind.Root, NavigationName.Root, string.Empty).With(
            new NavigationNode(NavigationKind.Home, NavigationName.Home, NavigationName.Home),
            new NavigationNode(NavigationKind.Exams, NavigationName.Exams, NavigationName.Exams),
            new NavigationNode(NavigationKind.Results, NavigationName.Results, NavigationName.Results),
            new NavigationNode(NavigationKind.Me, NavigationName.Me, NavigationName.Me));
}
