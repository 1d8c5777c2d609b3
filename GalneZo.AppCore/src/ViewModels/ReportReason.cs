using CommunityToolkit.Mvvm.ComponentModel;

namespace GalneZo.AppCore.ViewModels;

/// <summary>A reason a report can be filed, already localised for display.</summary>
public sealed partial class ReportReason : ObservableObject
{
    public ReportReason(string code, string label)
    {
        Code = code;
        Label = label;
    }

    public string Code { get; }
    public string Label { get; }

    /// <summary>
    /// Only the selection changes; code and label are fixed at construction.
    /// </summary>
    [ObservableProperty]
    private bool _isSelected;
}
