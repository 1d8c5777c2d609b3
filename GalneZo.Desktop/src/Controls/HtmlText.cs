using System.Net;
using System.Text.RegularExpressions;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Media;
using GalneZo.AppCore.Services;

namespace GalneZo.Desktop.Controls;

/// <summary>
/// Shows the server's simple HTML as wrapped text: <see cref="SimpleHtml.Clean"/> keeps
/// paragraphs, line breaks, bold, italic, underline and lists, and each becomes text runs
/// and line breaks.
/// </summary>
public sealed partial class HtmlText : TextBlock
{
    public static readonly StyledProperty<string?> HtmlProperty =
        AvaloniaProperty.Register<HtmlText, string?>(nameof(Html));

    [GeneratedRegex(@"<(/?)([a-z]+)>|[^<]+|<")]
    private static partial Regex Token();

    static HtmlText() => HtmlProperty.Changed.AddClassHandler<HtmlText>((t, _) => t.Build());

    protected override Type StyleKeyOverride => typeof(TextBlock);

    public string? Html { get => GetValue(HtmlProperty); set => SetValue(HtmlProperty, value); }

    private void Build()
    {
        var inlines = new InlineCollection();
        int bold = 0, italic = 0, underline = 0;
        foreach (Match m in Token().Matches(SimpleHtml.Clean(Html ?? string.Empty)))
        {
            var close = m.Groups[1].Value == "/";
            switch (m.Groups[2].Value)
            {
                case "":
                    var run = new Run(WebUtility.HtmlDecode(m.Value));
                    if (bold > 0) run.FontWeight = FontWeight.Bold;
                    if (italic > 0) run.FontStyle = FontStyle.Italic;
                    if (underline > 0) run.TextDecorations = Avalonia.Media.TextDecorations.Underline;
                    inlines.Add(run);
                    break;
                case "b" or "strong": bold += close ? -1 : 1; break;
                case "i" or "em": italic += close ? -1 : 1; break;
                case "u": underline += close ? -1 : 1; break;
                case "br": inlines.Add(new LineBreak()); break;
                case "li" when !close: Break(inlines); inlines.Add(new Run("•")); break;
                case "p" or "ul" or "ol" when close: Break(inlines); break;
            }
        }
        while (inlines.LastOrDefault() is LineBreak) inlines.RemoveAt(inlines.Count - 1);
        Inlines = inlines;
    }

    /// <summary>Starts a new line unless the text is empty or already at one.</summary>
    private static void Break(InlineCollection inlines)
    {
        if (inlines.Count > 0 && inlines[^1] is not LineBreak) inlines.Add(new LineBreak());
    }
}
