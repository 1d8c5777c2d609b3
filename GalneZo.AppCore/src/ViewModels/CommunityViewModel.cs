/*
 * Drives the community screen by loading external group links and community posts in parallel,
 * then showing them through two observable collections that the view binds to. LoadAsync fills
 * Groups directly, but keeps the complete sorted post list in a private cache. Filter rebuilds
 * Posts from that cache whenever the search text changes, so searching never calls the server.
 * Guests get no data load; the sign-in command opens a modal that is told to return to this route.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Services;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Domain.Models.DatabaseModels;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace GalneZo.AppCore.ViewModels;

public sealed partial class CommunityViewModel : ViewModelBase
{
    private readonly ICommunityPostCoreApiService _posts;
    private readonly IUtilityApiService _utility;
    private readonly SessionService _session;
    private readonly INavigator _nav;
    private readonly IPlatformInfo _platform;
    /// <summary>
    /// Complete post list, newest first. Posts holds only the subset that matches the current
    /// search.
    /// </summary>
    private List<PostItem> _allPosts = new();

    public ObservableCollection<GroupLink> Groups { get; } = new();
    public ObservableCollection<PostItem> Posts { get; } = new();

    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsSignedIn))]
    private bool isGuest;

    public bool IsSignedIn => !IsGuest;

    [ObservableProperty] private bool hasGroups;
    [ObservableProperty] private string postsEmptyText = string.Empty;
    [ObservableProperty] private string search = string.Empty;

    public CommunityViewModel(ICommunityPostCoreApiService posts, IUtilityApiService utility, SessionService session,
        INavigator nav, IPlatformInfo platform)
    {
        _posts = posts;
        _utility = utility;
        _session = session;
        _nav = nav;
        _platform = platform;
    }

    public override Task OnAppearingAsync()
    {
        IsGuest = !_session.IsSignedIn;
        // Loads only for a signed-in user with both collections empty, so returning to the page
        // does not fetch again.
        return IsGuest || Posts.Count > 0 || Groups.Count > 0 ? Task.CompletedTask : LoadAsync();
    }

    [RelayCommand]
    private Task LoadAsync() => RunAsync(async () =>
    {
        // Both requests are started before either is awaited, so they run concurrently.
        var linksTask = _utility.GetCommunityLinks();
        var postsTask = _posts.GetAll();

        var links = await linksTask ?? new List<CommunityLink>();
        // Groups are filled before the post response is checked, so links still appear when the
        // posts call fails.
        Groups.Clear();
        // Keeps only absolute http or https URLs, so relative or other-scheme links are dropped.
        // This also guarantees that the new Uri call below cannot fail to parse.
        foreach (var link in links.Where(l =>
                     Uri.TryCreate(l.RedirectUrl, UriKind.Absolute, out var uri)
                     && (uri.Scheme == "https" || uri.Scheme == "http")))
        {
            Groups.Add(new GroupLink(link.Name ?? string.Empty, link.Description ?? string.Empty,
                link.ImageUrl ?? string.Empty, new Uri(link.RedirectUrl)));
        }
        HasGroups = Groups.Count > 0;

        var posts = await postsTask;
        // A null response also fails here, because a null ResponseCode is not equal to "00".
        if (posts?.ResponseCode != "00")
        {
            throw new InvalidOperationException(Loc.T("Posts unavailable"));
        }
        // Posts whose dates do not parse sort as DateTime.MinValue and so land last. They display
        // their raw date string instead.
        _allPosts = (posts.Response ?? new List<GalneZo.Domain.Models.ServiceModels.ControllerServices.CommunityPostServiceModels.ComunityPostResponseResponseModel>())
            .Select(p => (p, date: ParseDate(p.DatePosted)))
            .OrderByDescending(p => p.date ?? DateTime.MinValue)
            .Select(p => new PostItem(p.p.Id, p.p.Title ?? string.Empty,
                p.date?.ToString("d MMM yyyy", CultureInfo.CurrentCulture) ?? p.p.DatePosted ?? string.Empty))
            .ToList();

        // Reapplies the current search to the fresh data.
        Filter();
    }, Loc.T("We couldn't load the community. Check your connection and try again."));

    partial void OnSearchChanged(string value) => Filter();

    private void Filter()
    {
        Posts.Clear();
        var q = Search.Trim();
        // Matches a trimmed, case-insensitive substring of the title. A blank query keeps every
        // post.
        foreach (var post in _allPosts.Where(p => q.Length == 0 || p.Title.Contains(q, StringComparison.OrdinalIgnoreCase)))
        {
            Posts.Add(post);
        }
        // The empty-state text is blank when results exist. It distinguishes "no match for the
        // query" from "no posts at all".
        PostsEmptyText = Posts.Count > 0 ? string.Empty
            : q.Length > 0 ? Loc.F("No posts match \"{0}\".", q) : Loc.T("No posts yet.");
    }

    [RelayCommand]
    private Task OpenGroupAsync(GroupLink? group)
        => group is null ? Task.CompletedTask : _platform.OpenBrowserAsync(group.Url);

    [RelayCommand]
    private Task OpenPostAsync(PostItem? post) => post is null
        ? Task.CompletedTask
        : _nav.GoToAsync("post", new Dictionary<string, object> { ["postId"] = post.Id });

    [RelayCommand]
    private Task OpenCompetitionsAsync() => _nav.GoToAsync("competitions", null);

    [RelayCommand]
    private Task SignInAsync() => _nav.ShowModalAsync("signin", new Dictionary<string, object>
    {
        ["returnRoute"] = "community",
    });

    [RelayCommand]
    private Task BackAsync() => _nav.GoBackAsync();

    /// <summary>
    /// Shared with PostViewModel. It accepts only the listed exact formats in invariant culture,
    /// and slash dates are read day first. Null, blank or any other format yields null.
    /// </summary>
    internal static DateTime? ParseDate(string? value)
    {
        var formats = new[] { "dd/MM/yyyy HH:mm", "dd/MM/yyyy HH:mm:ss", "dd/MM/yyyy",
            "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.FFFFFFF" };
        return DateTime.TryParseExact(value?.Trim(), formats, CultureInfo.InvariantCulture,
            DateTimeStyles.None, out var parsed) ? parsed : null;
    }
}
