/*
 * Rewrites already-localized text for desktop use by running the phone-to-computer substitutions
 * listed for the given language code.
 */
namespace GalneZo.AppCore.Localization;

// The word for a phone, swapped for the word for a computer when the app runs on
// a desktop. Longer phrases come before the bare word so they're replaced first.
public static class DeviceWords
{
    /// <summary>
    /// Keys must match AppLanguage codes exactly, since the lookup is case-sensitive. Order
    /// matters: in French, "ce téléphone" must go before "téléphone", or the bare swap would give
    /// "ce ordinateur" instead of "cet ordinateur".
    /// </summary>
    static readonly Dictionary<string, (string Phone, string Computer)[]> Swaps = new()
    {
        ["en"] = [("This phone", "This computer"), ("this phone", "this computer"),
                    ("Phone's", "Computer's"), ("phone's", "computer's"),
                    ("your phone", "your computer"), ("phone", "computer")],
        ["ms"] = [("Telefon", "Komputer"), ("telefon", "komputer")],
        ["id"] = [("Ponsel", "Komputer"), ("ponsel", "komputer")],
        ["zh-Hans"] = [("这部手机", "这台电脑"), ("手机", "电脑")],
        ["ta"] = [("போனா", "கணினியா"), ("போனி", "கணினியி"), ("போன்", "கணினி")],
        ["fr"] = [("Ce téléphone", "Cet ordinateur"), ("ce téléphone", "cet ordinateur"),
                    ("du téléphone", "de l'ordinateur"), ("le téléphone", "l'ordinateur"),
                    ("téléphone", "ordinateur")],
        ["ar"] = [("هاتفك", "حاسوبك"), ("الهاتف", "الحاسوب"), ("هاتف", "حاسوب")],
        ["es"] = [("Este teléfono", "Este equipo"), ("teléfono", "equipo")],
        ["pt"] = [("Este celular", "Este computador"), ("celular", "computador")],
        ["hi"] = [("फ़ोन", "कंप्यूटर")],
        ["vi"] = [("Điện thoại", "Máy tính"), ("điện thoại", "máy tính")],
    };

    public static string ForDesktop(string languageCode, string text)
    {
        // An unknown language code returns the text untouched.
        if (!Swaps.TryGetValue(languageCode, out var pairs))
            return text;

        // Each ordinal, case-sensitive Replace works on the previous pass's output, so capitalised
        // forms need their own entries.
        foreach (var (from, to) in pairs)
            text = text.Replace(from, to, StringComparison.Ordinal);

        return text;
    }
}
