/*
 * Produces a self-contained HTML page that runs the Quill rich-text editor for an exam answer, and
 * parses what that page reports back. PageHtml turns the stored answer into editor HTML through
 * AnswerFormatting, Base64-encodes it into the page, and inlines Quill's script and stylesheet,
 * loaded once from embedded resources, with theme colours and localized toolbar labels. The page
 * counts edits and exposes a state function returning "version|base64html", the shape TryReadState
 * parses; FromEditor turns that HTML back into stored form.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using GalneZo.AppCore.Localization;
using GalneZo.Domain.Helper;

namespace GalneZo.AppCore.Exam;

/// <summary>Bridges the shared Quill editor and the API's stored HTML format.</summary>
public static partial class AnswerEditor
{
    public static string FromEditor(string? editorHtml) => AnswerFormatting.FromEditorHtml(editorHtml);

    public static string ToEditor(string? answer) => AnswerFormatting.ToEditorHtml(answer);

    /// <summary>
    /// dark only swaps the five colours below; readOnly both hides the toolbar and starts Quill
    /// read-only, so the answer is shown but cannot be changed.
    /// </summary>
    public static string PageHtml(string? answer, bool dark, bool readOnly = false)
    {
        string text = dark ? "#F3EDDC" : "#241E0C", muted = dark ? "#B8AE95" : "#5E5641",
            paper = dark ? "#201C13" : "#FFFFFF", border = dark ? "#4A4130" : "#E1D8C2", gold = dark ? "#D9A92E" : "#C9971A";
        // Base64 of the UTF-8 bytes lets the HTML sit in a single-quoted script literal whatever
        // quotes, newlines or tags it holds; the page reverses it with atob, escape and
        // decodeURIComponent so non-ASCII text survives.
        var content = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(ToEditor(answer)));
        var placeholder = System.Net.WebUtility.HtmlEncode(Loc.T("Write your answer"));
        // Toolbar button labels, in the reader's language.
        var labels = new[] { Loc.T("Bold"), Loc.T("Italic"), Loc.T("Underline"), Loc.T("Numbered list"), Loc.T("Bulleted list"), Loc.T("Indent less"), Loc.T("Indent more") }.Select(System.Net.WebUtility.HtmlEncode).ToArray();

        // $$ keeps single braces literal for CSS and script, with {{ }} marking interpolation;
        // labels[0] to labels[6] follow the button order. The start content is pasted with source
        // 'silent' so it fires no text-change and version stays 0 until the user edits; html()
        // gives '' when only Quill's trailing newline remains.
        return $$"""
<!doctype html><html><head><meta charset="utf-8">
<meta name="viewport" content="width=device-width, initial-scale=1, maximum-scale=1">
<style>{{QuillCss.Value}}</style>
<style>
  html, body { margin:0; padding:0; background:{{paper}}; color:{{text}}; font: 16px/1.5 "Plus Jakarta Sans", "Segoe UI", Roboto, sans-serif; }
  .ql-toolbar.ql-snow { border:none; border-bottom:1px solid {{border}}; padding:6px 4px; position:sticky; top:0; background:{{paper}}; z-index:2; }
  .ql-container.ql-snow { border:none; font: inherit; }
  .ql-editor { min-height: 220px; padding: 12px 6px; white-space: pre-wrap; tab-size: 4; }
  .ql-editor.ql-blank::before { color:{{muted}}; font-style:normal; left:6px; }
  .ql-snow .ql-stroke { stroke:{{text}}; } .ql-snow .ql-fill { fill:{{text}}; }
  .ql-snow button:hover .ql-stroke, .ql-snow button.ql-active .ql-stroke { stroke:{{gold}}; }
  .ql-snow button:hover .ql-fill, .ql-snow button.ql-active .ql-fill { fill:{{gold}}; }
  .ql-snow.ql-toolbar button { width: 34px; height: 30px; }
</style></head><body>
<div id="toolbar" {{(readOnly ? "style=\"display:none\"" : string.Empty)}}>
  <button class="ql-bold" title="{{labels[0]}}" aria-label="{{labels[0]}}"></button>
  <button class="ql-italic" title="{{labels[1]}}" aria-label="{{labels[1]}}"></button>
  <button class="ql-underline" title="{{labels[2]}}" aria-label="{{labels[2]}}"></button>
  <button class="ql-list" value="ordered" title="{{labels[3]}}" aria-label="{{labels[3]}}"></button>
  <button class="ql-list" value="bullet" title="{{labels[4]}}" aria-label="{{labels[4]}}"></button>
  <button class="ql-indent" value="-1" title="{{labels[5]}}" aria-label="{{labels[5]}}"></button>
  <button class="ql-indent" value="+1" title="{{labels[6]}}" aria-label="{{labels[6]}}"></button>
</div>
<div id="editor"></div>
<script>{{QuillJs.Value}}</script>
<script>
  (function () {
    var quill = new Quill('#editor', { theme: 'snow', modules: { toolbar: '#toolbar' }, placeholder: '{{placeholder}}', readOnly: {{(readOnly ? "true" : "false")}} });
    var start = decodeURIComponent(escape(atob('{{content}}')));
    if (start) { quill.clipboard.dangerouslyPasteHTML(start, 'silent'); }
    var version = 0;
    quill.on('text-change', function () { version++; });
    function html() { return quill.getLength() <= 1 ? '' : quill.root.innerHTML; }
    window.MinovoEditor = {
      state: function () { return version + '|' + btoa(unescape(encodeURIComponent(html()))); },
      focus: function () { quill.focus(); }
    };
  })();
</script>
</body></html>
""";
    }

    /// <summary>Parses the page's "version|htmlBase64" reply.</summary>
    public static bool TryReadState(string? result, out int version, out string html)
    {
        // On failure version is -1 and html empty, except that a valid version with bad Base64
        // returns false with the parsed version kept.
        version = -1;
        html = string.Empty;
        var text = (result ?? string.Empty).Trim().Trim('"');
        var separator = text.IndexOf('|');
        // separator < 1 rejects a missing '|' (-1) and an empty version part (0); for "3|..."
        // version becomes 3.
        if (separator < 1 || !int.TryParse(text[..separator], out version))
        {
            return false;
        }

        try
        {
            // Undoes JSON-style escapes of '=' and '/' that Base64 text can pick up when returned
            // as a script result; an empty payload, as in "0|", gives empty html and still
            // succeeds.
            html = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(text[(separator + 1)..].Replace("\\u003D", "=").Replace("\\/", "/")));
            return true;
        }
        catch (FormatException)
        {
            return false;
        }
    }

    private static string Resource(string name)
    {
        using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name)
            ?? throw new InvalidOperationException("Missing editor resource " + name);
        using var reader = new StreamReader(stream);
        // Every "</script", in any case, becomes "<\/script" so inlined text cannot close its
        // script element early.
        return reader.ReadToEnd().Replace("</script", "<\\/script", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Each resource is read on first use and reused; Lazy's default thread-safe mode caches a
    /// failure, so a missing resource makes every later PageHtml call throw too.
    /// </summary>
    private static readonly Lazy<string> QuillJs = new(() => Resource("GalneZo.AppCore.Editor.quill.js"));
    private static readonly Lazy<string> QuillCss = new(() => Resource("GalneZo.AppCore.Editor.quill.snow.css"));

    [GeneratedRegex("<[^>]+>")]
    private static partial Regex Tags();
}
