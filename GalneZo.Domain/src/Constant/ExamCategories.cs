/*
 * Assigns exam body names to five fixed display categories by exact, case-insensitive name match.
 * Any unlisted body goes to the IT category. All gives the category list, and For maps a body name
 * to one of its entries.
 */
namespace GalneZo.Domain.Constant;

public static class ExamCategories
{
    public const string Language = "Language tests";
    public const string School = "School & university entry";
    public const string Health = "Health";
    public const string Business = "Business, finance & management";
    public const string It = "IT & cloud";

    /// <summary>
    /// Holds each category once, in declaration order. Every value For returns is one of these,
    /// because the table's values and the fallback all come from the constants above.
    /// </summary>
    public static readonly string[] All =
    {
        Language,
        School,
        Health,
        Business,
        It
    };

    /// <summary>
    /// Keys must equal a body name exactly after trimming. Case does not matter, so "WAEC" matches
    /// "Waec", but a variant such as "WAEC Exams" falls through to It.
    /// </summary>
    private static readonly Dictionary<string, string> ByName =
        new(StringComparer.OrdinalIgnoreCase)
        {
            // Language tests
            ["IELTS"] = Language,
            ["TOEFL"] = Language,
            ["MUET"] = Language,
            ["Healthcare English Tests"] = Language,

            // School & university entry
            ["JAMB"] = School,
            ["Waec"] = School,
            ["NECO"] = School,
            ["NABTEB"] = School,
            ["NCEE"] = School,
            ["SPM"] = School,
            ["University Admissions Tests"] = School,

            // Health
            ["Medical Licensing Exams"] = Health,
            ["Nursing & Midwifery Exams"] = Health,
            ["RCVS"] = Health,

            // Business, finance & management
            ["ACCA"] = Business,
            ["ICAN"] = Business,
            ["Ghana Chartered Accountancy Exams"] = Business,
            ["Investment & Finance Charters"] = Business,
            ["Management Accounting Certifications"] = Business,
            ["US Securities Licensing Exams"] = Business,
            ["Human Resources Certifications"] = Business,
            ["Quality & Process Improvement Certifications"] = Business,
            ["PMI"] = Business,
            ["Axelos"] = Business,
            ["APMG Int"] = Business,
            ["IAPM"] = Business,
            ["Scrum Alliance"] = Business,
            ["Scrum.org"] = Business,
            ["TOGAF"] = Business,
            ["ISO Systems"] = Business,
            ["TUV"] = Business
        };

    /// <summary>
    /// Returns the category for an exam body name (case-insensitive).
    /// Unknown names fall back to <see cref="It"/>.
    /// </summary>
    public static string For(string examBodyName)
    {
        // Null becomes an empty string before trimming, so null and blank names return It instead
        // of throwing. Example: " acca " trims to "acca" and returns the Business category.
        return ByName.TryGetValue((examBodyName ?? string.Empty).Trim(), out var category)
            ? category
            : It;
    }
}
