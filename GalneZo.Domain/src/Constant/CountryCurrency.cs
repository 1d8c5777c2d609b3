/*
 * Resolves a country string to a currency code through one case-insensitive lookup table, and any
 * miss or blank input ends at Default. Two-letter codes and English names are separate keys, so a
 * country is found by its name only where that name has its own entry. For example, "CI" has an
 * entry but no country name beside it does.
 */
namespace GalneZo.Domain.Constant;

/// <summary>
/// ISO-3166 country (name or 2-letter code, case-insensitive) -> ISO-4217
/// currency. Unknown or unset country falls back to <see cref="Default"/>.
/// </summary>
public static class CountryCurrency
{
    public const string Default = "USD";

    /// <summary>
    /// Null, empty or whitespace-only input returns Default before any lookup. Otherwise the
    /// trimmed text is looked up. Example: " ng " trims to "ng", matches "NG" regardless of case,
    /// and gives "NGN". "Cote d'Ivoire" has no key of its own, only "CI" does, so it gives "USD".
    /// </summary>
    public static string For(string country)
    {
        if (string.IsNullOrWhiteSpace(country)) return Default;
        return ByCountry.TryGetValue(country.Trim(), out var currency) ? currency : Default;
    }

    /// <summary>
    /// The table is filled by indexer assignments. A repeated key therefore keeps its last value
    /// silently instead of throwing when the type initializes.
    /// </summary>
    private static readonly Dictionary<string, string> ByCountry = new(StringComparer.OrdinalIgnoreCase)
    {
        ["NG"] = "NGN", ["Nigeria"] = "NGN",
        ["GH"] = "GHS", ["Ghana"] = "GHS",
        ["KE"] = "KES", ["Kenya"] = "KES",
        ["ZA"] = "ZAR", ["South Africa"] = "ZAR",
        ["UG"] = "UGX", ["Uganda"] = "UGX",
        ["TZ"] = "TZS", ["Tanzania"] = "TZS",
        ["RW"] = "RWF", ["Rwanda"] = "RWF",
        ["ZM"] = "ZMW", ["Zambia"] = "ZMW",
        ["MW"] = "MWK", ["Malawi"] = "MWK",
        ["EG"] = "EGP", ["Egypt"] = "EGP",
        ["MA"] = "MAD", ["Morocco"] = "MAD",
        ["SL"] = "SLL", ["Sierra Leone"] = "SLL",
        ["GN"] = "GNF", ["Guinea"] = "GNF",
        ["ST"] = "STD", ["Sao Tome and Principe"] = "STD",
        ["CA"] = "CAD", ["Canada"] = "CAD",
        ["CL"] = "CLP", ["Chile"] = "CLP",
        ["CO"] = "COP", ["Colombia"] = "COP",
        // XOF/XAF are shared by country groups (CFA franc).
        ["CM"] = "XAF", ["Cameroon"] = "XAF", ["CF"] = "XAF", ["TD"] = "XAF",
        ["Chad"] = "XAF", ["CG"] = "XAF", ["GA"] = "XAF", ["Gabon"] = "XAF",
        ["GQ"] = "XAF",
        ["SN"] = "XOF", ["Senegal"] = "XOF", ["CI"] = "XOF", ["BJ"] = "XOF",
        ["Benin"] = "XOF", ["BF"] = "XOF", ["Burkina Faso"] = "XOF",
        ["ML"] = "XOF", ["Mali"] = "XOF", ["NE"] = "XOF", ["Niger"] = "XOF",
        ["TG"] = "XOF", ["Togo"] = "XOF", ["GW"] = "XOF",
        // EUR: euro-area countries.
        ["DE"] = "EUR", ["FR"] = "EUR", ["IT"] = "EUR", ["ES"] = "EUR",
        ["NL"] = "EUR", ["BE"] = "EUR", ["IE"] = "EUR", ["PT"] = "EUR",
        ["AT"] = "EUR", ["FI"] = "EUR", ["GR"] = "EUR", ["LU"] = "EUR",
        ["SK"] = "EUR", ["SI"] = "EUR", ["EE"] = "EUR", ["LV"] = "EUR",
        ["LT"] = "EUR", ["MT"] = "EUR", ["CY"] = "EUR", ["HR"] = "EUR",
        ["Germany"] = "EUR", ["France"] = "EUR", ["Italy"] = "EUR",
        ["Spain"] = "EUR", ["Netherlands"] = "EUR", ["Belgium"] = "EUR",
        ["Ireland"] = "EUR", ["Portugal"] = "EUR",
    };
}
