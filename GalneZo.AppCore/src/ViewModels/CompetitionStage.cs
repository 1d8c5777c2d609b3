namespace GalneZo.AppCore.ViewModels;

/// <summary>
/// Where a competition sits against the clock, for the page's own grouping.
/// </summary>
public enum CompetitionStage
{
    /// <summary>Under way.</summary>
    Running,

    /// <summary>Advertised but not yet begun.</summary>
    ComingUp,

    /// <summary>Over.</summary>
    Finished,
}
