namespace GalneZo.Domain.Models.DatabaseModels.ReadinessModels;

/// <summary>
/// How much to trust a readiness score, as a label apps can show directly.
/// </summary>
public static class ReadinessConfidence
{
    /// <summary>
    /// None is a label to show, not a null value.
    /// </summary>
    public const string None = "None";
    public const string Low = "Low";
    public const string Medium = "Medium";
    public const string High = "High";
}
