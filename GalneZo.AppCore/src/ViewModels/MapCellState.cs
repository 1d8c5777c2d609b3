namespace GalneZo.AppCore.ViewModels;

/// <summary>
/// The three values a cell of the candidate's question map takes.
/// </summary>
public enum MapCellState
{
    /// <summary>
    /// As value 0, NotAnswered is what every cell of a newly allocated map starts as.
    /// </summary>
    NotAnswered,
    Answered,
    Flagged,
}
