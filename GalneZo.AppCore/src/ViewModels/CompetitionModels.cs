using System.Collections.ObjectModel;
using GalneZo.Domain.Models.DatabaseModels;
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Services;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace GalneZo.AppCore.ViewModels;

/// <summary>One competition shown in the list. <see cref="StageText"/> is already localized.</summary>
public sealed record CompetitionItem(
    int Id,
    string Name,
    string DatesText,
    CompetitionStage Stage,
    bool IsRegistered,
    bool CanJoin)
{
    /// <summary>
    /// Any stage other than Running or ComingUp is shown as finished.
    /// </summary>
    public string StageText => Stage switch
    {
        CompetitionStage.Running => Loc.T("Running now"),
        CompetitionStage.ComingUp => Loc.T("Coming up"),
        _ => Loc.T("Finished"),
    };

    public bool IsRunning => Stage == CompetitionStage.Running;
}

/// <summary>
/// Pure competition → (UI item, stage) translation. No framework, no
/// network.
/// </summary>
public static class CompetitionRules
{
    public static CompetitionStage StageOf(Competition c, DateTime now)
    {
        // An active flag counts as running whatever the dates say; otherwise both ends of the date
        // window are inclusive, so a competition ending exactly now is still running.
        if (c.isActive || (c.StartDate <= now && c.EndDate >= now))
            return CompetitionStage.Running;
        // Reaching here with a start at or before now means the end has already passed.
        return c.StartDate <= now ? CompetitionStage.Finished : CompetitionStage.ComingUp;
    }

    /// <summary>
    /// Joining is offered only while the competition hasn't ended and the
    /// participant isn't already registered.
    /// </summary>
    public static bool CanJoin(Competition c, DateTime now) =>
        !c.IsRegistered && c.EndDate >= now;

    public static string Dates(Competition c) =>
        Loc.F("{0:d MMM yyyy} – {1:d MMM yyyy}", c.StartDate, c.EndDate);

    public static CompetitionItem Item(Competition c, DateTime now) =>
        new(c.Id, c.Name ?? string.Empty, Dates(c), StageOf(c, now), c.IsRegistered, CanJoin(c, now));
}

/// <summary>One stage band of the list, already ordered for display.</summary>
public sealed record CompetitionGroup(
    string Title,
    IReadOnlyList<CompetitionItem> Items);

/// <summary>
/// Competition list grouped into one band per stage, in stage order. Finished
/// items are ordered most recently ended first, the other bands soonest start
/// first. Empty bands are omitted rather than shown as empty headers.
/// </summary>
public sealed partial class CompetitionsViewModel : ViewModelBase
{
    private readonly ICompetitionApiService _competitions;
    private readonly SessionService _session;
    private readonly INavigator _nav;
    private readonly TimeProvider _time;

    // The fetched competitions, keyed by id, used to order each band by its dates.
    private readonly Dictionary<int, Competition> _byId = new();

    public ObservableCollection<CompetitionGroup> Groups { get; } = new();

    public CompetitionsViewModel(
        ICompetitionApiService competitions, SessionService session, INavigator nav,
        TimeProvider time)
    {
        _competitions = competitions;
        _session = session;
        _nav = nav;
        _time = time;
    }

    /// <summary>True when there's no local token — render the guest notice instead of a fetch.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsSignedIn))] public partial bool IsGuest { get; set; }
    public bool IsSignedIn => !IsGuest;

    /// <summary>Signed-in user simply has no competitions to show.</summary>
    [ObservableProperty] public partial bool IsEmpty { get; set; }

    /// <summary>
    /// Local wall-clock time, compared directly with the competition's DateTime values.
    /// </summary>
    private DateTime Now => _time.GetLocalNow().DateTime;

    public override Task OnAppearingAsync()
    {
        IsGuest = !_session.IsSignedIn;
        return IsGuest ? Task.CompletedTask : LoadAsync();
    }

    [RelayCommand]
    private Task LoadAsync() => RunAsync(async () =>
    {
        var response = await _competitions.GetCompetitionAll();
        // A missing response also fails this check and takes the error path.
        if (response?.ResponseCode != "00")
            throw new InvalidOperationException(Loc.T("Competitions unavailable"));

        // One instant for the whole list, so every item is classified against the same time.
        var now = Now;
        // Duplicate ids collapse to the last one received, so each competition appears once.
        _byId.Clear();
        foreach (var c in response.Response ?? new())
            _byId[c.Id] = c;

        Groups.Clear();
        foreach (var band in _byId.Values
            .Select(c => CompetitionRules.Item(c, now))
            .GroupBy(i => i.Stage)
            .OrderBy(g => g.Key))
        {
            // Items carry no dates, so sorting looks the source competition back up by id.
            var ordered = band.Key == CompetitionStage.Finished
                ? band.OrderByDescending(i => _byId[i.Id].EndDate)
                : band.OrderBy(i => _byId[i.Id].StartDate);
            // GroupBy never yields an empty band, so First() is safe and gives the band's
            // localized title.
            Groups.Add(new CompetitionGroup(band.First().StageText, ordered.ToList()));
        }
        // Set only after a successful load; a failed fetch leaves the previous value.
        IsEmpty = Groups.Count == 0;
    }, Loc.T("We couldn't load competitions. Check your connection and try again."));

    [RelayCommand]
    private Task OpenAsync(CompetitionItem? item)
    {
        if (item is null) return Task.CompletedTask;
        return _nav.GoToAsync("competition", new Dictionary<string, object> { ["competitionId"] = item.Id });
    }

    /// <summary>
    /// Straight to the competition's ranking board.
    /// </summary>
    [RelayCommand]
    private Task OpenRankingAsync(CompetitionItem? item)
    {
        if (item is null) return Task.CompletedTask;
        return _nav.GoToAsync("ranking", new Dictionary<string, object> { ["competitionId"] = item.Id });
    }

    /// <summary>
    /// The guest notice's only way forward: show sign-in as a modal over
    /// this screen, asking it to return to the competitions route.
    /// </summary>
    [RelayCommand]
    private Task SignInAsync() =>
        _nav.ShowModalAsync("signin", new Dictionary<string, object> { ["returnRoute"] = "competitions" });

    [RelayCommand]
    private Task BackAsync() => _nav.GoBackAsync();
}
