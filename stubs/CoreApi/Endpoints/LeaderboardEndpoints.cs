// Stand-in for the app's Core API server: an exam body's weekly leaderboard (/api/Leaderboard),
// its points worked out from the accounts' sittings, drills and reviews with the Domain's LeaderboardRules.
using System.Globalization;
using GalneZo.Domain.Models.DatabaseModels.LeaderboardModels;

namespace GalneZo.Stubs.CoreApi.Endpoints;

public static class LeaderboardEndpoints
{
    private const string NoSuchBody = "That exam isn't in the catalogue.";

    public static void MapLeaderboard(this WebApplication app)
    {
        app.MapGet("/api/Leaderboard", (long examinationBodyId, HttpContext http, Store store) =>
            store.Caller(http) is not { } me ? Envelope.Fail<LeaderboardModel>(Envelope.SignInFirst)
            : store.Body(examinationBodyId) is null ? Envelope.Fail<LeaderboardModel>(NoSuchBody)
            : Envelope.Ok(Board(store, me, examinationBodyId)));

        app.MapPost("/api/Leaderboard/Join", (long examinationBodyId, LeaderboardJoinRequestModel join, HttpContext http, Store store) =>
        {
            if (store.Caller(http) is not { } me) return Envelope.Fail<LeaderboardModel>(Envelope.SignInFirst);
            if (store.Body(examinationBodyId) is null) return Envelope.Fail<LeaderboardModel>(NoSuchBody);
            me.Leaderboards.Remove(examinationBodyId);
            if (join.Join) me.Leaderboards.Add(examinationBodyId);
            return Envelope.Ok(Board(store, me, examinationBodyId));
        });
    }

    /// <summary>
    /// Each account's points in the body for the week: PaperPoints for every marked paper, at
    /// most PapersPerDay of them a (UTC) day; DrillPoints for every drill of the body finished;
    /// ReviewPoints for every review answer, at most ReviewsPerDay of them a day, on the board of
    /// the exam the account prepares for (a study day doesn't say which exam it reviewed).
    /// </summary>
    public static List<WeeklyPoints> Week(Store store, long bodyId, DateTime weekStart)
    {
        bool InWeek(DateTime when) => when >= weekStart && when < weekStart.AddDays(7);
        var papers = store.Sessions
            .Where(s => s.Result is { } r && InWeek(r.DateCreated) && store.Papers[s.ExaminationId].BodyId == bodyId)
            .GroupBy(s => (long)s.UserId)
            .Select(g => (UserId: g.Key, Points: g.GroupBy(s => s.Result!.DateCreated.Date)
                .Sum(day => Math.Min(day.Count(), LeaderboardRules.PapersPerDay) * LeaderboardRules.PaperPoints)));
        var drills = store.Drills.Where(d => d.ExaminationBodyId == bodyId && d.CompletedOn is { } on && InWeek(on))
            .Select(d => (d.UserId, Points: LeaderboardRules.DrillPoints));
        var reviews = store.StudyDays.Where(d => InWeek(d.Day) && store.Account((int)d.UserId)?.PreparingFor == bodyId)
            .Select(d => (d.UserId, Points: Math.Min(d.Reviews, LeaderboardRules.ReviewsPerDay) * LeaderboardRules.ReviewPoints));
        return papers.Concat(drills).Concat(reviews).GroupBy(x => x.UserId)
            .Select(g => new WeeklyPoints { UserId = g.Key, ExaminationBodyId = bodyId, WeekStart = weekStart, Points = g.Sum(x => x.Points) })
            .ToList();
    }

    /// <summary>The accounts that joined and have points this week, best first, ties sharing a place.</summary>
    private static LeaderboardModel Board(Store store, Account me, long bodyId)
    {
        var weekStart = LeaderboardRules.WeekStart(DateTime.UtcNow);
        var points = Week(store, bodyId, weekStart);
        var board = points
            .Select(p => (Account: store.Account((int)p.UserId), p.Points))
            .Where(x => x.Account is not null && x.Points > 0 && x.Account.Leaderboards.Contains(bodyId))
            .OrderByDescending(x => x.Points).ThenBy(x => x.Account!.Id)
            .ToList();
        var places = LeaderboardRules.Places(board.Select(x => x.Points).ToList());
        var mine = board.FindIndex(x => x.Account == me);
        return new LeaderboardModel
        {
            ExaminationBodyId = bodyId,
            WeekStart = weekStart.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
            Joined = me.Leaderboards.Contains(bodyId),
            MyPoints = points.FirstOrDefault(p => p.UserId == me.Id)?.Points ?? 0,
            MyPlace = mine < 0 ? null : places[mine],
            People = board.Count,
            Rows = board.Take(LeaderboardRules.Top).Select((x, i) => new LeaderboardRow
            {
                Place = places[i], Name = LeaderboardRules.DisplayName(x.Account!.FirstName, x.Account.LastName),
                Points = x.Points, IsMe = x.Account == me
            }).ToList()
        };
    }
}
