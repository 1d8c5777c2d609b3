using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace GalneZo.AppCore.Services;

// The question and answer text arrives as HTML partials from the server. This reduces
// it to a small set of attribute-free formatting tags and drops everything else.
public static partial class SimpleHtml
{
    // Code that must never run or display, removed with its contents before the tags
    // themselves are stripped - a plain tag strip would leave the content behind.
    [GeneratedRegex(@"<(script|style|iframe|object|embed|noscript|template)\b.*?</\1\s*>", RegexOptions.Singleline | RegexOptions.IgnoreCase)]
    private static partial Regex Dangerous();

    /// <summary>
    /// Group 1 is "/" on closing tags and group 2 is the tag name. Everything else inside the tag,
    /// including attributes, is discarded.
    /// </summary>
    [GeneratedRegex(@"<\s*(/?)\s*([a-zA-Z0-9]+)[^>]*?(/?)\s*(?:>|$)")]
    private static partial Regex Tag();

    [GeneratedRegex(@"<!--.*?-->", RegexOptions.Singleline)]
    private static partial Regex Comment();

    /// <summary>
    /// Reduces server-supplied HTML to a few plain formatting tags (paragraphs, line
    /// breaks, bold, italic, underline and lists) and discards all other tags and all
    /// attributes.
    /// </summary>
    public static string Clean(string html)
    {
        if (string.IsNullOrWhiteSpace(html)) return string.Empty;

        // Dangerous blocks and comments go before the tag pass, otherwise their inner text would
        // survive as plain text.
        var text = Comment().Replace(Dangerous().Replace(html, string.Empty), string.Empty);

        // Keep a tiny set of formatting tags as simple, no-attribute tags in place;
        // drop everything else (including all styled tags and style/class/id attributes).
        text = Tag().Replace(text, match =>
        {
            var name = match.Groups[2].Value.ToLowerInvariant();
            if (!Allowed.Contains(name)) return string.Empty;
            // Only headings start with 'h' in Allowed, e.g. "<h2 class=x>T</h2>" becomes
            // "<p><b>T</b></p>".
            if (name.StartsWith('h')) return match.Groups[1].Value == "/" ? "</b></p>" : "<p><b>";
            if (name == "br") return "<br>";
            // Each opening list item gets a non-breaking space after it.
            return name == "li" && match.Groups[1].Value != "/"
                ? "<li>&#160;"
                : "<" + match.Groups[1].Value + name + ">";
        });

        return text.Trim();
    }

    /// <summary>Tags that are kept; everything else is dropped. Headings are turned
    /// into a bold paragraph.</summary>
    private static readonly HashSet<string> Allowed = new(System.StringComparer.OrdinalIgnoreCase)
        { "p", "br", "b", "strong", "i", "em", "u", "ul", "ol", "li", "h1", "h2", "h3", "h4" };
}
