using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Platform;
using GalneZo.AppCore;
using GalneZo.Client;
using GalneZo.Domain.Errors;
using GalneZo.Domain.Exam;
using GalneZo.AppCore.ViewModels.Exams;
using GalneZo.Desktop.Services;
using GalneZo.Desktop.Views;
using GalneZo.Desktop.Views.Exams;

namespace GalneZo.Desktop;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        AvaloniaXamlLoader.Load(this);
        Closed += async (_, _) =>
        {
            if (DataContext is MainWindowViewModel vm)
                await vm.DisposeAsync();
        };

        // Tunnel routing with handledEventsToo lets the window see F11 before child controls do,
        // even when a focused control has already marked the key as handled.
        AddHandler(KeyUpEvent, OnKeyUp, RoutingStrategies.Tunnel, handledEventsToo: true);
    }

    void OnKeyUp(object? sender, KeyEventArgs e)
    {
        // Only a bare F11 counts; with any modifier held, the key passes through.
        if (e.Key != Key.F11 || e.KeyModifiers != KeyModifiers.None) return;
        if (DataContext is not MainWindowViewModel vm) return;
        WindowState = vm.ToggleFullscreen(WindowState);
        e.Handled = true;
    }

    void OnToolbarPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        var point = e.GetCurrentPoint(this);
        // A left-button press starts a window drag only in fullscreen; in any other state the
        // press is left to other handlers.
        if (!point.Properties.IsLeftButtonPressed || WindowState != WindowState.FullScreen) return;
        BeginMoveDrag(e);
    }
}
