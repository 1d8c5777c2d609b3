namespace GalneZo.Domain.Models.DatabaseModels.OfflineModels;

/// <summary>Limits on offline packs.</summary>
public static class OfflineRules
{
    /// <summary>
    /// Being const, these values are copied into callers at compile time, so rebuild those after a
    /// change.
    /// </summary>
    public const int KeepDays = 7;
    public const int MaxActive = 5;
}
