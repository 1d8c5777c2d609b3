using CommunityToolkit.Mvvm.Input;
using GalneZo.AppCore;
using GalneZo.AppCore.ViewModels;
using GalneZo.Client;
using GalneZo.Assets;
using GalneZo.Domain.Export;

namespace GalneZo.Desktop.Views;
