using Avalonia.Data;
using Avalonia.Data.Converters;
using GalneZo.AppCore.ViewModels;
using GalneZo.Assets;
using GalneZo.Domain.Exam;

namespace GalneZo.Desktop.Assets;
