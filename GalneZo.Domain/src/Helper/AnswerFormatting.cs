using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace GalneZo.Domain.Helper
{
    /// <summary>
    /// Rich answers carry a one-line root wrapper as their flag. Plain answers never carry it:
    /// a plain answer is returned verbatim. Every rendered or marked answer passes through
    /// this class, and is parsed and re-emitted here rather than trusted as HTML.
    /// </summary>
    public static class AnswerFormatting
    {
        /// <summary>
        /// Changing this string makes every stored rich answer read as plain, and it would then be
        /// shown with its markup escaped.
        /// </summary>
        public const string RichOpen = "<div class=\"ae-rich\">";
        private const string RichClose = "</div>";

        /// <summary>
        /// Null counts as plain. Leading whitespace is ignored, but the wrapper must match RichOpen
        /// exactly and case-sensitively.
        /// </summary>
        public static bool IsRich(string answer) =>
            answer != null && answer.TrimStart().StartsWith(RichOpen, StringComparison.Ordinal);

        /// <summary>
        /// The inner HTML is stored as given. It is sanitised only when rendered through
        /// ToResultHtml.
        /// </summary>
        public static string Wrap(string editorHtml) => RichOpen + editorHtml + RichClose;

        /// <summary>For result previews: the block keeps its indents, the flag never shows.
        /// Re-emitted from parsed blocks, not passed through.</summary>
        public static string ToResultHtml(string answer)
        {
            if (string.IsNullOrEmpty(answer)) return string.Empty;
            // Plain text is encoded whole, and pre-wrap keeps its spaces and line breaks, so a
            // four-space indent stays visible.
            if (!IsRich(answer))
                return "<span class=\"ae-answer\" style=\"white-space:pre-wrap\">" +
                       WebUtility.HtmlEncode(answer) + "</span>";
            return "<span class=\"ae-answer ae-rich\" style=\"white-space:pre-wrap;display:block\">" +
                   Sanitize(Inner(answer)) + "</span>";
        }

        public static string ToMarkingText(string answer)
        {
            // Plain answers go to marking unchanged, and null becomes empty.
            if (string.IsNullOrEmpty(answer) || !IsRich(answer)) return answer ?? string.Empty;
            var sb = new StringBuilder();
            // Each open list records whether it is ordered and how many items it has numbered so
            // far.
            var listStack = new Stack<(bool isOl, int index)>();

            // Scripts, style sheets and embedded content are dropped before tags are read as text,
            // which would otherwise mark the CSS.
            foreach (Match m in Tokens.Matches(Dropped.Replace(Inner(answer), string.Empty)))
            {
                // Entities are decoded because marking reads plain text, not HTML.
                if (m.Groups["text"].Success) { sb.Append(WebUtility.HtmlDecode(m.Groups["text"].Value)); continue; }
                // A '<' that starts no tag is kept as a literal character.
                if (m.Groups["lt"].Success) { sb.Append('<'); continue; }

                // Tags outside the switch emit nothing, but their text content still comes
                // through.
                var tag = m.Groups["tag"].Value.ToLowerInvariant();
                var closing = m.Groups["close"].Value == "/";
                switch (tag)
                {
                    case "strong" or "b": sb.Append("**"); break;
                    case "u": sb.Append("__"); break;
                    case "em" or "i": sb.Append('*'); break;
                    case "br": sb.Append('\n'); break;
                    case "p":
                        // An opening paragraph starts a fresh line unless already at one, then
                        // adds its indent; ql-indent-2 gives 8 spaces.
                        if (!closing) { NewLine(sb); sb.Append(IndentOf(m.Groups["attrs"].Value)); }
                        else sb.Append('\n');
                        break;
                    case "ul" or "ol":
                        if (!closing) { listStack.Push((tag == "ol", 0)); NewLine(sb); }
                        else if (listStack.Count > 0) listStack.Pop();
                        break;
                    case "li":
                        if (!closing)
                        {
                            NewLine(sb);
                            sb.Append(IndentOf(m.Groups["attrs"].Value));
                            // An item outside any list is written as a bullet.
                            if (listStack.Count > 0)
                            {
                                // Pop and push back to raise the count, so the third item of an
                                // ordered list is written "3. ".
                                var top = listStack.Pop();
                                listStack.Push((top.isOl, top.index + 1));
                                sb.Append(top.isOl ? $"{top.index + 1}. " : "- ");
                            }
                            else sb.Append("- ");
                        }
                        else sb.Append('\n');
                        break;
                }
            }
            // Collapsed, not removed: empty paragraphs are the blank lines students leave between
            // paragraphs.
            return Regex.Replace(sb.ToString(), @"\n{3,}", "\n\n").Trim('\n');
        }

        /// <summary>For the answer editor's content input. A legacy plain answer appears as-is,
        /// one paragraph per line.</summary>
        public static string ToEditorHtml(string answer)
        {
            if (string.IsNullOrEmpty(answer)) return string.Empty;
            if (IsRich(answer)) return Inner(answer);
            var sb = new StringBuilder();
            // CRLF is normalised first so no line keeps a trailing carriage return. An empty line
            // becomes <br> so the editor keeps the blank paragraph.
            foreach (var line in answer.Replace("\r\n", "\n").Split('\n'))
                sb.Append("<p>").Append(line.Length == 0 ? "<br>" : WebUtility.HtmlEncode(line)).Append("</p>");
            return sb.ToString();
        }

        /// <summary>
        /// Saving an answer that reduces to nothing is an un-answer; anything else is
        /// stored as rich text even when it is just one typed line, so that line's indent survives.
        /// </summary>
        public static string FromEditorHtml(string editorHtml)
        {
            // Tags are stripped and entities decoded to test for visible text. "<p><br></p>" and
            // "<p>&nbsp;</p>" both reduce to empty.
            var visible = WebUtility.HtmlDecode(Regex.Replace(editorHtml ?? string.Empty, "<[^>]+>", string.Empty)).Trim();
            // editorHtml is non-null here, because a null input gives empty visible text and
            // returns first.
            return visible.Length == 0 ? string.Empty : Wrap(editorHtml.Trim());
        }

        public static string MarkingNote(string answer)
        {
            // Plain answers get no note, so marking receives no layout instruction for them.
            if (!IsRich(answer)) return string.Empty;
            return "The answer keeps the student's layout: line breaks and indents are their own; " +
                   "**bold**, __underline__ and *italic* show their formatting. Judge layout where the " +
                   "task asks for it (e.g. a letter's format).";
        }

        private static string Inner(string answer)
        {
            // Precondition: the answer is rich. Trim removes the leading whitespace IsRich
            // allowed, so the prefix sits at index 0.
            var s = answer.Trim();
            s = s.Substring(RichOpen.Length);
            // A missing closing tag is tolerated, and the rest is returned as it is.
            return s.EndsWith(RichClose, StringComparison.Ordinal) ? s.Substring(0, s.Length - RichClose.Length) : s;
        }

        private static string IndentOf(string attrs)
        {
            var m = Indent.Match(attrs);
            // Levels run 1 to 8 at four spaces each, so level 3 gives 12 spaces; the pattern
            // guarantees int.Parse succeeds.
            return m.Success ? new string(' ', 4 * int.Parse(m.Groups["n"].Value)) : string.Empty;
        }

        private static void NewLine(StringBuilder sb)
        {
            // Never adds a leading line break or doubles an existing one.
            if (sb.Length > 0 && sb[^1] != '\n') sb.Append('\n');
        }

        /// <summary>
        /// The one outward-facing place a student's HTML meets the page: everything the editor can
        /// do survives (bold, italics, underline, lists, indents); any other tag is dropped and
        /// all text is escaped.
        /// </summary>
        private static string Sanitize(string html)
        {
            var sb = new StringBuilder();
            var listStack = new Stack<(bool isOl, int index)>();

            foreach (Match m in Tokens.Matches(Dropped.Replace(html, string.Empty)))
            {
                // Decoding before encoding keeps existing entities from being escaped twice, e.g.
                // "&amp;" stays "&amp;".
                if (m.Groups["text"].Success) { sb.Append(WebUtility.HtmlEncode(WebUtility.HtmlDecode(m.Groups["text"].Value))); continue; }
                if (m.Groups["lt"].Success) { sb.Append("&lt;"); continue; }

                var tag = m.Groups["tag"].Value.ToLowerInvariant();
                var closing = m.Groups["close"].Value == "/";
                // Disallowed tags are skipped, but their text still passes, escaped.
                if (!Allowed.Contains(tag)) continue;

                switch (tag)
                {
                    case "br":
                        // Attributes are never copied, because every emitted tag is rebuilt from
                        // its name alone.
                        sb.Append("<br>");
                        break;
                    case "strong" or "b":
                        sb.Append(closing ? "</strong>" : "<strong>");
                        break;
                    case "em" or "i":
                        sb.Append(closing ? "</em>" : "<em>");
                        break;
                    case "u":
                        sb.Append(closing ? "</u>" : "<u>");
                        break;
                    case "ul" or "ol":
                        // Lists emit no markup of their own; items render as indented blocks
                        // carrying their own bullet or number.
                        if (!closing) listStack.Push((tag == "ol", 0));
                        else if (listStack.Count > 0) listStack.Pop();
                        break;
                    case "li" or "p":
                        // Paragraphs and items both open a span, so either closing tag closes one.
                        if (closing) { sb.Append("</span>"); break; }
                        var im = Indent.Match(m.Groups["attrs"].Value);
                        int indent = im.Success ? int.Parse(im.Groups["n"].Value) : 0;
                        // A list item sits one level further in than its paragraph indent.
                        if (tag == "li") indent++;
                        sb.Append("<span class=\"ae-p\" style=\"display:block");
                        // Two em per level: ql-indent-1 gives 2em on a paragraph and 4em on a list
                        // item.
                        if (indent > 0) sb.Append(";margin-left:").Append(2 * indent).Append("em");
                        sb.Append("\">");
                        if (tag == "li")
                        {
                            (bool isOl, int index) top = listStack.Count > 0 ? listStack.Pop() : (false, 0);
                            listStack.Push((top.isOl, top.index + 1));
                            sb.Append(top.isOl ? $"{top.index + 1}. " : "• ");
                        }
                        break;
                }
            }
            return sb.ToString();
        }

        private static readonly HashSet<string> Allowed = new(StringComparer.OrdinalIgnoreCase)
            { "p", "br", "b", "strong", "i", "em", "u", "ul", "ol", "li" };

        /// <summary>
        /// A tag with its attributes, a run of text, or a lone '&lt;'. Every character falls into
        /// one of these, so none passes unexamined.
        /// </summary>
        private static readonly Regex Tokens = new(
            @"<(?<close>/?)(?<tag>[a-zA-Z][a-zA-Z0-9]*)(?<attrs>[^>]*)>|(?<text>[^<]+)|(?<lt><)",
            RegexOptions.Compiled);

        /// <summary>
        /// Reads only a double-quoted class attribute. Levels above 8 or other quoting give no
        /// indent.
        /// </summary>
        private static readonly Regex Indent = new(
            @"class\s*=\s*""[^""]*\bql-indent-(?<n>[1-8])\b", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// The whole element — not just its tags — for scripts, style sheets and embedded content,
        /// never student content. Dropped before the tag loop, whose inner text would otherwise survive.
        /// </summary>
        private static readonly Regex Dropped = new(
            @"<(script|style|iframe|object|svg|math)\b[^>]*>.*?</\1\s*>",
            RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Singleline);
    }
}
