/*
 * Code-behind for a user control that loads its markup layout and sends its back action to the
 * app-wide navigator.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using GalneZo.AppCore.Abstractions;
using Microsoft.Extensions.DependencyInjection;

namespace GalneZo.Desktop.Views;

public partial class EmailSignInView : UserControl
{
    public EmailSignInView() => InitializeComponent();

    /// <summary>
    /// The navigator is looked up from the static service container each time this handler runs.
    /// </summary>
    private void OnBack(object? sender, RoutedEventArgs e) =>
        App.Services.GetRequiredService<INavigator>().GoBackAsync();
}
