using System.Text.Json;

namespace GalneZo.AppCore.Exam;

// Pure JSON-to-model extraction for structured exam items.

public static partial class StructuredAnswers
{
    private static JsonElement? Root(string? json)
    {
        if (string.IsNullOrWhiteSpace(json)) return null;
        // The root is cloned because the document is disposed on return. Blank or invalid JSON
        // gives null, and every extractor then returns empty results.
        try { using var doc = JsonDocument.Parse(json); return doc.RootElement.Clone(); }
        catch (JsonException) { return null; }
    }

    private static JsonElement? Prop(JsonElement? e, string name)
    {
        if (e is not { ValueKind: JsonValueKind.Object }) return null;
        foreach (var p in e.Value.EnumerateObject())
            if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) return p.Value;
        return null;
    }

    /// <summary>
    /// Non-string values give their raw JSON text, so 5 reads as "5"; a missing property gives
    /// empty.
    /// </summary>
    private static string Str(JsonElement? e, string name) =>
        Prop(e, name) is { } v ? v.ValueKind == JsonValueKind.String ? v.GetString() ?? string.Empty : v.ToString() : string.Empty;

    private static double Num(JsonElement? e, string name) =>
        Prop(e, name) is { ValueKind: JsonValueKind.Number } v ? v.GetDouble() : 0;

    private static IEnumerable<JsonElement> Array(JsonElement? e, string name) =>
        Prop(e, name) is { ValueKind: JsonValueKind.Array } v ? v.EnumerateArray() : [];

    private static List<IdText> Items(JsonElement? root, string name) =>
        Array(root, name).Select(i => new IdText(Str(i, "Id"), Str(i, "Text"))).Where(i => i.Id.Length > 0).ToList();

    // ---- model extraction (the bank's typed JSON) --------------------------

    public static (List<IdText> Prompts, List<IdText> Options) Matching(string? json)
    {
        var root = Root(json);
        return (Items(root, "Prompts"), Items(root, "Options"));
    }

    public static List<IdText> OrderingItems(string? json) => Items(Root(json), "Items");

    public static (List<IdText> Rows, List<string> Columns) TableGrid(string? json)
    {
        var root = Root(json);
        var cols = Array(root, "Columns").Select(c => c.ValueKind == JsonValueKind.String ? c.GetString() ?? string.Empty : c.ToString())
                                         .Where(c => c.Length > 0).ToList();
        return (Items(root, "Rows"), cols);
    }

    /// <summary>
    /// Missing numbers read as 0, so a region without Id, Width or Height, or with a non-positive
    /// size, is discarded.
    /// </summary>
    public static List<HotspotArea> Hotspots(string? json) => Array(Root(json), "Regions")
        .Select(r => new HotspotArea(Str(r, "Id"), Num(r, "X"), Num(r, "Y"), Num(r, "Width"), Num(r, "Height")))
        .Where(r => r.Id.Length > 0 && r.Width > 0 && r.Height > 0)
        .ToList();

    public static string NumericUnit(string? json) => Str(Root(json), "Unit");

    public static (string Language, string StarterCode) Code(string? json)
    {
        var root = Root(json);
        return (Str(root, "Language"), Str(root, "StarterCode"));
    }

    // ---- answer wire form (stored TEXT) ------------------------------------

    /// <summary>Parse "a:b/c:d" into pairs.</summary>
    public static Dictionary<string, string> ParsePairs(string? answer)
    {
        var result = new Dictionary<string, string>();
        foreach (var pair in (answer ?? string.Empty).Split('/', StringSplitOptions.RemoveEmptyEntries))
        {
            // A pair with no colon or more than one is skipped, and a repeated key keeps its last
            // value.
            var kv = pair.Split(':');
            if (kv.Length == 2) result[kv[0]] = kv[1];
        }
        return result;
    }

    /// <summary>
    /// Empty values are left out. ParsePairs reads the result back only when keys and values
    /// contain no '/' or ':'.
    /// </summary>
    public static string JoinPairs(IEnumerable<KeyValuePair<string, string>> pairs) =>
        string.Join("/", pairs.Where(p => !string.IsNullOrEmpty(p.Value)).Select(p => $"{p.Key}:{p.Value}"));

    /// <summary>Restore a saved ordering; a saved answer that does not name every item
    /// exactly once falls back to source order.</summary>
    public static List<IdText> RestoreOrder(List<IdText> items, string? answer)
    {
        var saved = (answer ?? string.Empty).Split('/', StringSplitOptions.RemoveEmptyEntries);
        // For items A, B, C, "C/A/B" is restored, while "A/B", "A/A/B" or "A/B/D" return the
        // source order.
        if (saved.Length != items.Count || saved.Distinct().Count() != items.Count
            || saved.Any(id => items.All(i => i.Id != id)))
            return items.ToList();
        return saved.Select(id => items.First(i => i.Id == id)).ToList();
    }

    public static string JoinOrder(IEnumerable<IdText> items) => string.Join("/", items.Select(i => i.Id));

    // ---- cloze --------------------------------------------------------------

    // {{n}} markers. The stored answer is the passage with every blank's body
    // substituted in place, so the display form is derived from the same split.
    [System.Text.RegularExpressions.GeneratedRegex(@"(\{\{[^{}]+\}\})")]
    private static partial System.Text.RegularExpressions.Regex ClozeSplit();
    [System.Text.RegularExpressions.GeneratedRegex(@"^\{\{([^{}]+)\}\}$")]
    private static partial System.Text.RegularExpressions.Regex ClozeBlank();

    public static List<ClozePart> ClozeParts(string passage)
    {
        var parts = new List<ClozePart>();
        // The capturing group makes Split keep each marker as its own piece; empty pieces between
        // adjacent markers are dropped below.
        foreach (var piece in ClozeSplit().Split(passage ?? string.Empty))
        {
            var m = ClozeBlank().Match(piece);
            if (m.Success) parts.Add(new ClozePart(true, string.Empty, m.Groups[1].Value));
            else if (piece.Length > 0) parts.Add(new ClozePart(false, piece, string.Empty));
        }
        return parts;
    }

    /// <summary>Join substituted text values back into the stored answer string.
    /// Missing values become empty (an unanswered blank, graded as wrong).</summary>
    public static string ClozeAnswer(IReadOnlyList<ClozePart> parts, IReadOnlyList<string> values)
    {
        var sb = new System.Text.StringBuilder();
        var i = 0;
        foreach (var p in parts)
            sb.Append(p.IsBlank ? (i < values.Count ? values[i++] : string.Empty) : p.Text);
        return sb.ToString();
    }

    /// <summary>Recover per-blank values from the stored answer string by matching
    /// the passage shape. Blank indices are 0-based and stable across round-trips.</summary>
    public static List<string> ClozeValues(IReadOnlyList<ClozePart> parts, string? answer)
    {
        var blanks = parts.Count(p => p.IsBlank);
        var none = Enumerable.Repeat(string.Empty, blanks).ToList();
        if (string.IsNullOrEmpty(answer)) return none;
        // Prose matches literally and blanks lazily, so when a value contains the prose after its
        // blank, the earliest split wins; Singleline lets values span lines.
        var pattern = "^" + string.Concat(parts.Select(p =>
            p.IsBlank ? "(.*?)" : System.Text.RegularExpressions.Regex.Escape(p.Text))) + "$";
        var m = System.Text.RegularExpressions.Regex.Match(answer, pattern,
            System.Text.RegularExpressions.RegexOptions.Singleline);
        // An answer whose prose no longer matches the passage yields all-empty values rather than
        // partial ones.
        return m.Success ? Enumerable.Range(1, blanks).Select(i => m.Groups[i].Value).ToList() : none;
    }

    // The passage as the candidate reads it: prose as is, each blank a numbered
    // bold marker followed by an underline. Numbering is display-only.
    public static string ClozeDisplay(IReadOnlyList<ClozePart> parts)
    {
        var sb = new System.Text.StringBuilder();
        var blank = 0;
        foreach (var p in parts)
            sb.Append(p.IsBlank
                ? $" <b>({++blank})</b> ____ "
                : p.Text);
        return sb.ToString();
    }

    // ---- hotspot geometry ----------------------------------------------------

    /// <summary>
    /// Proportional (x, y, w, h) for a hotspot area given in percent. Sizes are
    /// clamped to [0, 1]; positions are relative to the space left beside the area,
    /// and an area that fills the whole width or height is placed at 0.
    /// </summary>
    public static (double X, double Y, double W, double H) ProportionalBounds(HotspotArea area)
    {
        var w = Math.Clamp(area.Width / 100, 0, 1);
        var h = Math.Clamp(area.Height / 100, 0, 1);
        // X 60 with Width 40 gives x = 0.6 / 0.6 = 1, the right edge; full width is set to 0,
        // avoiding division by zero.
        var x = w >= 1 ? 0 : Math.Clamp(area.X / 100 / (1 - w), 0, 1);
        var y = h >= 1 ? 0 : Math.Clamp(area.Y / 100 / (1 - h), 0, 1);
        return (x, y, w, h);
    }

    // ---- rich prompt classification -------------------------------------------

    [System.Text.RegularExpressions.GeneratedRegex(@"<\s*(table|svg|img|iframe|math)\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase)]
    private static partial System.Text.RegularExpressions.Regex RichTags();

    /// <summary>Authored HTML that needs a web view rather than plain text.</summary>
    public static bool NeedsWebView(string? html) => !string.IsNullOrEmpty(html) && RichTags().IsMatch(html);

    [System.Text.RegularExpressions.GeneratedRegex(@"<[^>]+>")]
    private static partial System.Text.RegularExpressions.Regex Tags();
    [System.Text.RegularExpressions.GeneratedRegex(@"\s+")]
    private static partial System.Text.RegularExpressions.Regex Spaces();

    /// <summary>
    /// Tags become spaces before decoding, keeping adjacent words apart and encoded angle brackets
    /// as text; whitespace then collapses to single spaces.
    /// </summary>
    public static string PlainText(string? html) =>
        Spaces().Replace(System.Net.WebUtility.HtmlDecode(Tags().Replace(html ?? string.Empty, " ")), " ").Trim();
}
