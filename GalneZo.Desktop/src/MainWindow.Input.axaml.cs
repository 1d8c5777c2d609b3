/*
 * Handles window input: a bare F11 key-up swaps the window state through the view model, and a
 * left-button press on the toolbar drags the window, but only in full screen.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Platform;
using GalneZo.AppCore;
using GalneZo.Client;
using GalneZo.Desktop.Services;
using GalneZo.Desktop.Views;

namespace GalneZo.Desktop;

public partial class MainWindow : Window
{
    void OnKeyUp(object? sender, KeyEventArgs e)
    {
        // Shift+F11, Ctrl+F11 and any other modified F11 fall through untouched.
        if (e.Key != Key.F11 || e.KeyModifiers != KeyModifiers.None) return;
        if (DataContext is not MainWindowViewModel vm) return;
        // The view model decides the next state from the current one.
        WindowState = vm.ToggleFullscreen(WindowState);
        e.Handled = true;
    }

    void OnToolbarPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        var point = e.GetCurrentPoint(this);
        if (!point.Properties.IsLeftButtonPressed || WindowState != WindowState.FullScreen) return;
        BeginMoveDrag(e);
    }
}
