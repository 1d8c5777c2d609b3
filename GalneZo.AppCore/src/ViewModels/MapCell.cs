using GalneZo.AppCore.Localization;
using CommunityToolkit.Mvvm.ComponentModel;

namespace GalneZo.AppCore.ViewModels;

/// <summary>One question number in the examination navigation map. Owns its answer-state
/// flags and a spoken description of the question number and its state.</summary>
public sealed partial class MapCell : ObservableObject
{
    public MapCell(int index, int number)
    {
        Index = index; // 0-based position in the examination
        Number = number; // displayed one-based question number
    }

    public int Index { get; }
    public int Number { get; }

    /// <summary>Host-owned answer state.</summary>
    [ObservableProperty]
    private MapCellState state;

    /// <summary>The question shown in the paper behind the map.</summary>
    [ObservableProperty]
    private bool isCurrent;

    /// <summary>Spoken with the number: the question number and its answer state.</summary>
    public string Description =>
        Loc.F("Question {0}, {1}", Number, State switch
        {
            MapCellState.Answered => Loc.T("answered"),
            MapCellState.Flagged => Loc.T("flagged"),
            _ => Loc.T("not answered")
        });

    /// <summary>
    /// Answered and flagged exclude each other, because both read the single State value.
    /// </summary>
    public bool IsAnswered => State == MapCellState.Answered;
    public bool IsFlagged => State == MapCellState.Flagged;

    /// <summary>
    /// Description, IsAnswered and IsFlagged are computed from State and raise nothing themselves.
    /// Without these calls, bound views keep stale text and flags. IsCurrent does not affect
    /// Description.
    /// </summary>
    partial void OnStateChanged(MapCellState value)
    {
        OnPropertyChanged(nameof(Description));
        OnPropertyChanged(nameof(IsAnswered));
        OnPropertyChanged(nameof(IsFlagged));
    }
}
