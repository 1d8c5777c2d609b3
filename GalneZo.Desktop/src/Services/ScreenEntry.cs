using GalneZo.AppCore.ViewModels;
using Avalonia.Controls;

namespace GalneZo.Desktop.Services;

/// <summary>A screen the frame can show — its registered route, the view, and its view-model.</summary>
public sealed record ScreenEntry(string Route, Control View, ViewModelBase ViewModel);
