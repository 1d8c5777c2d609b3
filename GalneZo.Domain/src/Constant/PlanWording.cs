namespace GalneZo.Domain.Constant;

/// <summary>
/// The single source for how a plan is named and how a locked paper is explained, so the message
/// matches the button that fixes it and matches wording used elsewhere.
/// </summary>
public static class PlanWording
{
    /// <summary>Plans in ladder order. "Free" - the level of a signed-in account with no plan.</summary>
    public static readonly string[] Levels = ["Free", "Starter", "Standard", "Advanced", "Pro"];

    /// <summary>The paid plan an examination tier is unlocked by, or null for the free tier.</summary>
    public static string PlanForTier(long examinationTeirId) =>
        examinationTeirId == ExaminationTeirConstant.PupilExam ? "Starter"
        : examinationTeirId == ExaminationTeirConstant.StandardExam ? "Standard"
        : examinationTeirId == ExaminationTeirConstant.AdvancedExam
            || examinationTeirId == ExaminationTeirConstant.ProExam ? "Pro"
        : null;

    /// <summary>The plan a payment record names when it carries a store product id, or null.</summary>
    public static string PlanForPlatform(string paymentPlatform) =>
        GooglePlaySubscriptionCatalog.ProductIdToTierName.GetValueOrDefault(paymentPlatform);

    /// <summary>The level a tier's papers belong to, names following the plan that unlocks them.</summary>
    public static string LevelForTier(long examinationTeirId) =>
        examinationTeirId == ExaminationTeirConstant.PupilExam ? "Starter"
        : examinationTeirId == ExaminationTeirConstant.StandardExam ? "Standard"
        : examinationTeirId == ExaminationTeirConstant.AdvancedExam ? "Advanced"
        : examinationTeirId == ExaminationTeirConstant.ProExam ? "Pro"
        : "Free";

    /// <summary>
    /// The plan's name as users see it - a plan's Name may carry an "AE-" prefix ("AE-Pro") that
    /// is not shown.
    /// </summary>
    public static string DisplayName(string planName)
    {
        string name = (planName ?? string.Empty).Trim();
        // Only one leading "AE-" is removed and the rest keeps its case: "ae-Pro" shows as "Pro".
        // Null shows as empty.
        return name.StartsWith("AE-", StringComparison.OrdinalIgnoreCase) ? name[3..] : name;
    }

    /// <summary>
    /// Why a paper can't be opened and which plan opens it.
    /// "…is a Standard paper. It's included in the Standard plan ($5/month)."
    /// </summary>
    public static string LockedMessage(
        string examName, string levelName, string planName, decimal monthlyUsd, string currentPlanName)
    {
        string plan = DisplayName(planName);
        // The price is left out when it is zero or less. "0.##" drops trailing zeros, so 5 shows
        // "$5" and 27.5 shows "$27.5".
        string price = monthlyUsd > 0 ? $" (${monthlyUsd:0.##}/month)" : string.Empty;
        // The "You're on" sentence appears only when a current plan is given.
        string current = string.IsNullOrWhiteSpace(currentPlanName)
            ? string.Empty : " You're on " + DisplayName(currentPlanName) + ".";

        // The article follows levelName's first letter: "an Advanced paper", "a Standard paper".
        // An empty level gets "a".
        return $"{examName} is a{(StartsWithVowel(levelName) ? "n" : "")} {levelName} paper. It's included in the {plan} plan{price}.{current} Upgrade any time - it starts straight away.";
    }

    private static bool StartsWithVowel(string word) =>
        !string.IsNullOrEmpty(word) && "AEIOUaeiou".IndexOf(word[0]) >= 0;
}
