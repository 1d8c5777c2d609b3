/*
 * Stores the reason a user gave for choosing the Free plan. The fixed reason strings are kept as
 * constants and gathered together in one array.
 */
using System.ComponentModel.DataAnnotations;

namespace GalneZo.Domain.Models.DatabaseModels.PlanFeedbackModels;

/// <summary>
/// Why someone chose Free.
/// </summary>
public class PlanFeedback : BaseDatabaseClass
{
    public long UserId { get; set; }
    [MaxLength(30)]
    public string Reason { get; set; } = string.Empty;
}

public static class PlanFeedbackReasons
{
    public const string Price = "Price";
    public const string NotSureGoodEnough = "NotSureGoodEnough";
    public const string PaymentMethod = "PaymentMethod";
    public const string JustLooking = "JustLooking";

    /// <summary>
    /// Holds the four reason constants in declaration order. Each fits the 30-character limit on
    /// Reason; the longest, NotSureGoodEnough, is 17 characters.
    /// </summary>
    public static readonly string[] All =
    {
        Price,
        NotSureGoodEnough,
        PaymentMethod,
        JustLooking
    };
}
