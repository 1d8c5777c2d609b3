using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace GalneZo.Desktop;

/// <summary>
/// 桌面端主窗口 — 侧栏导航区和中央内容区。
/// 导航和页面内容由 <see cref="MainWindowViewModel"/> 驱动。
/// </summary>
public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
        Closed += async (_, _) =>
        {
            if (DataContext is MainWindowViewModel vm)
                await vm.DisposeAsync();
        };

        // Tunnel routing with handledEventsToo lets the window see F11 before child controls do,
        // even when a focused control has already marked the key as handled.
        AddHandler(KeyUpEvent, OnKeyUp, RoutingStrategies.Tunnel, handledEventsToo: true);

        // When the window regains activation, tell the plans page that the
        // user has returned.
        Activated += async (_, _) =>
        {
            // Navigator or its current page may be null; only a plans page is told.
            if (DataContext is MainWindowViewModel vm
                && vm.Navigator?.Current?.DataContext is AppCore.ViewModels.PlansViewModel plans)
            {
                await plans.ReturnedAsync();
            }
        };

        // Escape is handed to the view model.
        KeyDown += async (_, e) =>
        {
            if (e.Key != Key.Escape)
            {
                return;
            }

            if (DataContext is MainWindowViewModel vm)
            {
                // Must be set before the await, since routing continues once the handler yields.
                e.Handled = true;
                await vm.EscapeAsync();
            }
        };
    }
}
