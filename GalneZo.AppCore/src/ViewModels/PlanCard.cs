namespace GalneZo.AppCore.ViewModels;

/// <summary>
/// One plan on the single subscription page. Each card carries the row's own short explanation, and the
/// page's lead card is marked by <see cref="IsPrimary"/>.
/// </summary>
public sealed record PlanCard(string Name, string PriceText, string PeriodText, string? SavingText,
    string Description, string? Badge, PlanAction Action, string ActionText, bool IsPrimary, string? Note)
{
    /// <summary>
    /// Null and empty both hide the saving line, while a text of only spaces still counts as
    /// present and shows.
    /// </summary>
    public bool HasSaving => !string.IsNullOrEmpty(SavingText);
    /// <summary>
    /// The badge and note follow the same null-or-empty rule.
    /// </summary>
    public bool HasBadge => !string.IsNullOrEmpty(Badge);
    public bool HasNote => !string.IsNullOrEmpty(Note);

    /// <summary>False only for the plan the learner is already on — there is nothing to buy there.</summary>
    public bool HasButton => Action != PlanAction.Included;

    /// <summary>True for every plan with a button that is not the page's lead card.</summary>
    public bool IsSecondary => HasButton && !IsPrimary;

    /// <summary>One-sentence version for automation and assistive technology.</summary>
    public string AccessibleText =>
        $"{Name}, {PriceText} {PeriodText}. {Description}";
}
