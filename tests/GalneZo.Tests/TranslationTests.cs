/*
 * Checks each non-English language file against the English strings that the app passes to Loc.
 * EnglishStrings scans the AppCore and Desktop sources with regexes for string literals handed to
 * Loc.T or Loc.F, and to bare T or F in files that have a using static for Loc, decodes each
 * literal, and adds keys the code passes through variables. The theory runs once per language code
 * and fails if a string is missing or empty, or if a translation's placeholder indices differ from
 * its key's.
 */
using System.Text.RegularExpressions;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.ViewModels;
using GalneZo.Domain.Constant;
using GalneZo.Domain.Models.DatabaseModels.ReadinessModels;

namespace GalneZo.Tests;

/// <summary>The language files against the English strings that the code passes to Loc.</summary>
public class TranslationTests
{
    /// <summary>
    /// Matches either a verbatim literal, where a doubled quote stands for one quote, or a regular
    /// literal with backslash escapes that stays on one line; group 1 takes the whole literal with
    /// its quotes and any @.
    /// </summary>
    const string Literal = @"(@""(?:[^""]|"""")*""|""(?:[^""\\\n]|\\.)*"")";
    static readonly Regex Qualified = new(@"(?<!\w)Loc\s*\.\s*[TF]\s*\(\s*" + Literal);
    /// <summary>
    /// The lookbehinds skip a T or F preceded by a word character or by a dot, so Loc.T calls are
    /// not counted twice and names that merely end in T are not counted at all.
    /// </summary>
    static readonly Regex Bare = new(@"(?<!\w)(?<!\.\s*)[TF]\s*\(\s*" + Literal);
    static readonly Regex UsingStaticLoc = new(@"using static [\w.]*\bLoc;");
    /// <summary>
    /// Captures the index of a composite-format item such as {0}, {1:N0} or {2,5}.
    /// </summary>
    static readonly Regex Placeholder = new(@"\{(\d+)(?:[,:][^{}]*)?\}");

    /// Every English string passed to Loc.T / Loc.F (or to T / F under `using static ...Loc`) in
    /// AppCore and Desktop, plus the keys passed as variables from sets fixed in code.
    static HashSet<string> EnglishStrings()
    {
        var root = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(root.FullName, "GalneZo.sln"))) root = root.Parent!;
        var found = new HashSet<string>(StringComparer.Ordinal);
        foreach (var part in new[] { "GalneZo.AppCore", "GalneZo.Desktop" })
        foreach (var file in Directory.EnumerateFiles(Path.Combine(root.FullName, part), "*.cs", SearchOption.AllDirectories)
                     .Where(f => !f.Contains($"{Path.DirectorySeparatorChar}bin{Path.DirectorySeparatorChar}") && !f.Contains($"{Path.DirectorySeparatorChar}obj{Path.DirectorySeparatorChar}")))
        {
            var src = File.ReadAllText(file);
            var calls = Qualified.Matches(src).AsEnumerable();
            if (UsingStaticLoc.IsMatch(src)) calls = calls.Concat(Bare.Matches(src));
            foreach (var lit in calls.Select(m => m.Groups[1].Value))
                found.Add(lit[0] == '@' ? lit[2..^1].Replace("\"\"", "\"") : Regex.Unescape(lit[1..^1]));
        }
        // ReadinessText.Summary: Loc.T(r.Confidence.ToLowerInvariant()); ExamBodyItem.CategoryText and
        // CategoryChip.Text: the categories and the All chip; ExamBodyViewModel: Loc.T(FreeChip).
        found.UnionWith(new[] { ReadinessConfidence.None, ReadinessConfidence.Low, ReadinessConfidence.Medium, ReadinessConfidence.High }.Select(c => c.ToLowerInvariant()));
        found.UnionWith(ExamCategories.All);
        found.Add(ExamsViewModel.AllCategories);
        found.Add(ExamBodyViewModel.FreeChip);
        return found;
    }

    /// <summary>
    /// Gives the distinct indices, sorted and comma-joined, so "{1} of {0}" and "{0}/{1}/{0}" both
    /// give "0,1": order and repetition may differ between languages, only the set must match.
    /// </summary>
    static string Indices(string s) => string.Join(",", Placeholder.Matches(s).Select(m => int.Parse(m.Groups[1].Value)).Distinct().Order());

    public static TheoryData<string> Codes => new(Loc.Languages.Where(l => l.Code != "en").Select(l => l.Code));

    [Theory, MemberData(nameof(Codes))]
    public void The_language_translates_every_string_with_its_placeholders(string code)
    {
        var english = EnglishStrings();
        var strings = Loc.All()[code];
        // A key that is present but translated as an empty string counts as missing.
        var missing = english.Where(e => !strings.TryGetValue(e, out var t) || t.Length == 0).ToList();
        // Every pair in the file is checked, including keys that no longer appear in the code.
        var faults = strings.Where(p => Indices(p.Key) != Indices(p.Value)).Select(p => $"placeholders differ in \"{p.Value}\" for \"{p.Key}\"").ToList();
        if (missing.Count > 0) faults.Insert(0, $"{missing.Count} of {english.Count} strings missing, e.g. {string.Join(" | ", missing.Take(3))}");
        Assert.True(faults.Count == 0, string.Join("\n", faults));
    }
}
