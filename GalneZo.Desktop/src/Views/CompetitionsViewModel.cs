using CommunityToolkit.Mvvm.Input;
using GalneZo.AppCore;
using GalneZo.AppCore.ViewModels;
using GalneZo.Client;
using GalneZo.Assets;

namespace GalneZo.Desktop.Views;
