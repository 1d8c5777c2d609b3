namespace GalneZo.Domain.Constant;

/// <summary>
/// One exam-plan price point: plan name, currency and amount.
/// </summary>
public class FlutterwavePrice
{
    public string? Plan { get; set; }
    public string? Currency { get; set; }
    /// <summary>
    /// A decimal keeps currency amounts exact, unlike float or double.
    /// </summary>
    public decimal Amount { get; set; }
}
