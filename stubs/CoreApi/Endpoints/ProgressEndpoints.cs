// Stand-in for the app's Core API server: the learner's streak, week and weekly goal
// (/api/Progress), counted in their own time zone by ProgressRules.
using System.Globalization;
using GalneZo.Domain.Models.DatabaseModels.ProgressModels;

namespace GalneZo.Stubs.CoreApi.Endpoints;

public static class ProgressEndpoints
{
    public static void MapProgress(this WebApplication app)
    {
        app.MapGet("/api/Progress", (HttpContext http, Store store) =>
            store.Caller(http) is { } me
                ? Envelope.Ok(Model(store, me))
                : Envelope.Fail<ProgressModel>(Envelope.SignInFirst));

        app.MapPost("/api/Progress/Goal", (WeeklyGoalRequestModel goal, HttpContext http, Store store) =>
        {
            if (store.Caller(http) is not { } me)
                return Envelope.Fail<ProgressModel>(Envelope.SignInFirst);
            if (goal.DaysPerWeek is < 1 or > 7)
                return Envelope.Fail<ProgressModel>("A weekly goal is from 1 to 7 days.");
            store.ProgressOf(me.Id).WeeklyGoal = goal.DaysPerWeek;
            return Envelope.Ok(Model(store, me));
        });

        // Kept as sent, so the app sees its own zone come back and doesn't send it again.
        app.MapPost("/api/Progress/TimeZone", (TimeZoneRequestModel zone, HttpContext http, Store store) =>
        {
            if (store.Caller(http) is not { } me)
                return Envelope.Fail<ProgressModel>(Envelope.SignInFirst);
            if (!ProgressRules.TryZone(zone.TimeZone ?? string.Empty, out _))
                return Envelope.Fail<ProgressModel>("We don't recognise that time zone.");
            store.ProgressOf(me.Id).TimeZone = zone.TimeZone!;
            return Envelope.Ok(Model(store, me));
        });
    }

    private static ProgressModel Model(Store store, Account me)
    {
        var progress = store.ProgressOf(me.Id);
        var today = Study.Today(store, me.Id);
        var rows = store.StudyDays.Where(d => d.UserId == me.Id).ToList();
        var (streak, covering) = ProgressRules.Protected(Study.Days(store, me.Id), today, progress.FreezesHeld);
        var monday = ProgressRules.WeekStart(today);
        var week = Enumerable.Range(0, 7).Select(i => monday.AddDays(i)).Select(day => new ProgressDay
        {
            Day = day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
            IsToday = day == today,
            Studied = rows.Any(d => d.Day == day && !d.IsFrozen),
            Frozen = rows.Any(d => d.Day == day && d.IsFrozen),
            IsFuture = day > today
        }).ToList();
        var model = new ProgressModel
        {
            Streak = streak,
            LongestStreak = Math.Max(progress.LongestStreak, streak),
            StudiedToday = week.Any(d => d.IsToday && d.Studied),
            FreezesHeld = progress.FreezesHeld,
            FreezeCovering = covering,
            WeeklyGoal = progress.WeeklyGoal,
            WeekDone = week.Count(d => d.Studied),
            Today = today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
            TimeZone = progress.TimeZone,
            Week = week
        };
        Milestones(model, "Streak", ProgressRules.StreakMilestones, model.LongestStreak, streak, n => $"{n}-day streak");
        var papers = store.Sessions.Count(s => s.UserId == me.Id && s.Result is not null);
        Milestones(model, StudyKinds.Paper, ProgressRules.PaperMilestones, papers, papers, n => n == 1 ? "First paper" : $"{n} papers");
        var drills = store.Drills.Count(d => d.UserId == me.Id && d.CompletedOn is not null);
        Milestones(model, StudyKinds.Drill, ProgressRules.DrillMilestones, drills, drills, n => n == 1 ? "First drill" : $"{n} drills");
        return model;
    }

    /// <summary>Every target reached so far, and the next one with how far towards it.</summary>
    private static void Milestones(ProgressModel model, string kind, int[] targets, int reached, int current, Func<int, string> title)
    {
        foreach (var target in targets.Where(t => t <= reached))
            model.Achieved.Add(new Milestone { Kind = kind, Target = target, Current = target, Title = title(target) });
        if (targets.FirstOrDefault(t => t > reached) is var next and > 0)
            model.Next.Add(new Milestone { Kind = kind, Target = next, Current = current, Title = title(next) });
    }
}
