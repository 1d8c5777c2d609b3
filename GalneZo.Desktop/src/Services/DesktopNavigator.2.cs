/*
 * Desktop navigator state: the control shown as the current page, an optional modal control and a
 * sidebar flag, all observable for view binding.
 */
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GalneZo.AppCore;
using GalneZo.AppCore.Services;
using GalneZo.AppCore.ViewModels;
using GalneZo.AppCore.ViewModels.Exams;
using GalneZo.Assets;
using GalneZo.Client;
using GalneZo.Desktop.Views;
using GalneZo.Desktop.Views.Exams;
using GalneZo.Domain.Errors;
using GalneZo.Domain.Exam;

namespace GalneZo.Desktop.Services;

public partial class DesktopNavigator: ViewModelBase, INavigator
{
    [ObservableProperty] bool showSidebar;

    public Task NavigateAsync(string path)
    {
        return Task.CompletedTask;
    }
    public Task SelectAsync(string? name)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Starts on a ResultsView built from localized text of the static AppModel.Remote store.
    /// </summary>
    [ObservableProperty] Control current = new ResultsView(Localized.From(AppModel.Remote));

    public bool HasModal => Modal is not null;

    /// <summary>
    /// Setting Modal also raises a change for HasModal, so overlays bound to it show or hide.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasModal))]
    Control? modal;
}
