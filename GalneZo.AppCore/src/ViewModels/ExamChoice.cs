using CommunityToolkit.Mvvm.ComponentModel;

namespace GalneZo.AppCore.ViewModels;

/// <summary>
/// One examination a user can choose among, with whether it is the one picked.
/// </summary>
public sealed partial class ExamChoice(long id, string label) : ObservableObject
{
    public long Id { get; } = id;
    public string Label { get; } = label;

    /// <summary>
    /// Id and Label are fixed; only the selection changes and notifies.
    /// </summary>
    [ObservableProperty] public partial bool IsSelected { get; set; }
}
