namespace GalneZo.AppCore.Services;

/// <summary>
/// Parses a link from the site or the app's own scheme into the place in the app it
/// points at. Nothing here owns state.
/// </summary>
/// <remarks>
/// <c>/examinationbody</c> and <c>/exambody</c> take the body's id as the <c>id</c>
/// query parameter, optionally with <c>exam</c> (a slug) and <c>paper</c>;
/// <c>/exams/{slug}</c> takes the body's slug in the path, where <c>{slug}</c> is the
/// body's name lowercased with whitespace removed; <c>/paper</c> takes the paper's id
/// as <c>id</c>.
/// </remarks>
public static class DeepLinks
{
    /// <summary>The custom scheme the platform launchers accept; the path names the link kind.</summary>
    public const string Scheme = "welmeren";

    /// <summary>The site's hosts whose <c>http</c> and <c>https</c> links are parsed.</summary>
    private static readonly HashSet<string> Hosts = new(StringComparer.OrdinalIgnoreCase)
    {
        "portal.exampractice.example", "exampractice.example", "www.exampractice.example",
    };

    /// <summary>Slugs that stand for another body's slug.</summary>
    public static readonly IReadOnlyDictionary<string, string> SlugAliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
        ["pmp"] = "pmi",
        ["cissp"] = "isc2",
    };

    public static DeepLink? Parse(Uri? uri)
    {
        // Scheme and Host throw on a relative Uri, so relative links are rejected first.
        if (uri is null || !uri.IsAbsoluteUri) return null;
        string path;
        if (string.Equals(uri.Scheme, Scheme, StringComparison.OrdinalIgnoreCase))
            path = (uri.Host + uri.AbsolutePath).Trim('/');
        else if ((uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp)
             && Hosts.Contains(uri.Host))
            path = uri.AbsolutePath.Trim('/');
        else return null;

        var query = Query(uri.Query);
        var segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
        // Only the first segment is lower-cased. An empty path or an unknown kind lands on Home. A
        // slug is passed on as written and not resolved through SlugAliases. For example,
        // /exams/pmp?paper=12 gives Paper with ExamSlug "pmp" and PaperId 12.
        return (segments.FirstOrDefault()?.ToLowerInvariant() ?? string.Empty) switch
        {
            "" => new(LinkTarget.Home),
            "examinationbodies" or "examinations" => new(LinkTarget.Exams),
            "examinationbody" or "exambody" => ExamBody(Id(query), query.GetValueOrDefault("exam"), Id(query, "paper")),
            "exams" => segments.Length > 1 ? ExamBody(null, segments[1], Id(query, "paper")) : new(LinkTarget.Exams),
            "paper" => Id(query) is { } paper ? new(LinkTarget.Paper, PaperId: paper) : new(LinkTarget.Exams),
            "results" => new(LinkTarget.Results),
            "resultdetails" => Id(query) is { } result ? new(LinkTarget.Result, Id: result) : new(LinkTarget.Results),
            "subscription" or "subscriptionhistory" => new(LinkTarget.Plans),
            "profile" => new(LinkTarget.Me),
            "communityposts" => new(LinkTarget.Community),
            "communitypost" => Id(query) is { } post ? new(LinkTarget.Post, Id: post) : new(LinkTarget.Community),
            "competitions" => new(LinkTarget.Competitions),
            "competitiondetail" => Id(query) is { } competition ? new(LinkTarget.Competition, Id: competition) : new(LinkTarget.Competitions),
            "competitionranking" => Id(query) is { } ranking ? new(LinkTarget.Ranking, Id: ranking) : new(LinkTarget.Competitions),
            _ => new(LinkTarget.Home),
        };
    }

    /// <summary>
    /// With no id and a blank slug, this falls back to the exam list. A paper id switches the
    /// target to Paper but keeps the body id and slug.
    /// </summary>
    private static DeepLink ExamBody(long? id, string? slug, long? paper) =>
        id is null && string.IsNullOrWhiteSpace(slug) ? new(LinkTarget.Exams)
        : new(paper is null ? LinkTarget.ExamBody : LinkTarget.Paper, Id: id, ExamSlug: slug?.Trim(), PaperId: paper);

    /// <summary>
    /// The custom-scheme link to an exam paper, <c>welmeren://paper?id=n</c>, which
    /// <see cref="Parse"/> reads back as <see cref="LinkTarget.Paper"/>.
    /// </summary>
    public static string PaperLink(long examinationId)
        => $"{Scheme}://paper?id={examinationId}";

    /// <summary>
    /// The body's slug: its name lowercased with the whitespace removed.
    /// </summary>
    public static string SlugOf(string examBodyName)
        => new(examBodyName.ToLowerInvariant().Where(c => !char.IsWhiteSpace(c)).ToArray());

    /// <summary>
    /// Query parameters, percent decoded. <c>+</c> is a space in query strings, so it is
    /// replaced before decoding, which leaves <c>%2B</c> as a literal plus.
    /// </summary>
    private static Dictionary<string, string> Query(string query)
    {
        // Keys are case-insensitive and a repeated key keeps its last value. A key without '='
        // maps to an empty string, which Id rejects.
        var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var pair in query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            // The limit of 2 keeps any '=' inside the value. For example, "exam=a=b" gives "a=b".
            var parts = pair.Split('=', 2);
            values[Uri.UnescapeDataString(parts[0].Replace('+', ' '))] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1].Replace('+', ' ')) : string.Empty;
        }
        return values;
    }

    /// <summary>
    /// Missing, non-numeric, overflowing, zero or negative values give null, and the callers then
    /// fall back to the list target.
    /// </summary>
    private static long? Id(Dictionary<string, string> query, string key = "id")
        => query.TryGetValue(key, out var value) && long.TryParse(value, out var id) && id > 0 ? id : null;
}

/// <summary>
/// Where a parsed link lands: the target, and the id, body slug or paper id it carries.
/// </summary>
public sealed record DeepLink(LinkTarget Target, long? Id = null, string? ExamSlug = null, long? PaperId = null);

