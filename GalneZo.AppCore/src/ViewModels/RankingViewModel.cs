/*
 * Loads one competition's ranking when the page appears, ranks every entry by points with ties
 * sharing a place, shows the first 50 rows and builds a sentence giving the learner's own place.
 * ApplyParameters sets the competition id that LoadAsync sends; if it never runs, the id stays 0.
 * Loading goes through RunAsync with a fallback error message.
 */
using System.Collections.ObjectModel;
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Services;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.CompetionModels;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace GalneZo.AppCore.ViewModels;

/// The top of the leaderboard with the learner's own place ("You're 4th of 23 with 48 pts.").
/// Ties share a place.
public sealed partial class RankingViewModel(
    ICompetitionApiService competitions, SessionService session, INavigator nav) : ViewModelBase
{
    public const int Shown = 50;

    private int _id;

    public ObservableCollection<RankRow> Rows { get; } = [];
    [ObservableProperty] public partial string YourPlaceText { get; set; } = string.Empty;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasRows))] public partial bool IsEmpty { get; set; } = true;
    public bool HasRows => !IsEmpty;

    public override void ApplyParameters(IReadOnlyDictionary<string, object> parameters)
    {
        // Only an int value is taken; a missing key or another type leaves the earlier id in
        // place.
        if (parameters.TryGetValue("competitionId", out var v) && v is int id) _id = id;
    }

    public override Task OnAppearingAsync() => LoadAsync();

    [RelayCommand]
    private Task LoadAsync() => RunAsync(async () =>
    {
        var response = await competitions.GetAllCompetitionRanking(new CompetitionRankingRequestModel { CompetitionId = _id });
        // A null response or any code other than "00" throws before Rows or YourPlaceText change,
        // so the old rows stay on screen.
        if (response?.ResponseCode != "00")
            throw new InvalidOperationException(Loc.T("Ranking unavailable"));

        // All entries are ranked, not just the shown 50, so the total count and the learner's
        // place include people beyond the visible list.
        var ranked = Rank(response.Response ?? [], session.User?.UserName);

        Rows.Clear();
        foreach (var r in ranked.Take(Shown)) Rows.Add(r);
        IsEmpty = ranked.Count == 0;

        var me = ranked.FirstOrDefault(r => r.IsYou);
        YourPlaceText = me is not null
            ? Loc.F("You're {0} of {1} with {2}.", RankRow.Ordinal(me.Position), ranked.Count, me.PointsText)
            : ranked.Count == 0
                ? Loc.T("No one has points yet. Join and take a qualifying paper to be first on the board.")
                : Loc.T("You're not on the board yet. Take a qualifying paper to earn points.");
    }, Loc.T("We couldn't load the ranking. Check your connection and try again."));

    /// Ranked by points descending, ties sharing a place ("4 of 23 with 48 pts").
    internal static List<RankRow> Rank(IEnumerable<CompetitionRankingResponseModel> entries, string? myUserName)
    {
        var rows = new List<RankRow>();
        var ordered = entries.OrderByDescending(e => e.Points).ThenBy(e => e.UserName, StringComparer.OrdinalIgnoreCase).ToList();
        for (var i = 0; i < ordered.Count; i++)
        {
            var e = ordered[i];
            // Rows and ordered hold one item per index, so rows[i - 1] is the previous entry's
            // place; points 50, 48, 48, 40 give places 1, 2, 2, 4.
            var place = i > 0 && ordered[i - 1].Points == e.Points ? rows[i - 1].Position : i + 1;
            // Whole values drop the decimal part (48 → "48"), while others keep one decimal (47.5
            // → "47.5").
            var pts = e.Points % 1 == 0
                ? e.Points.ToString("0", System.Globalization.CultureInfo.InvariantCulture)
                : e.Points.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture);
            // IsYou ignores case, and it is false for every row when no user name is known.
            rows.Add(new RankRow(place, e.UserName ?? string.Empty, Loc.F("{0} pts", pts),
                myUserName is not null && string.Equals(e.UserName, myUserName, StringComparison.OrdinalIgnoreCase)));
        }
        return rows;
    }

    [RelayCommand]
    private Task BackAsync() => nav.GoBackAsync();
}
