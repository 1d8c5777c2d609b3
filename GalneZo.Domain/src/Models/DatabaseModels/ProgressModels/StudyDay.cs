using System.ComponentModel.DataAnnotations;

namespace GalneZo.Domain.Models.DatabaseModels.ProgressModels;

/// <summary>
/// One day a student studied, in their own timezone.
/// </summary>
public class StudyDay : BaseDatabaseClass
{
    public long UserId { get; set; }
    /// <summary>Local calendar day, midnight.</summary>
    public DateTime Day { get; set; }
    public int Drills { get; set; }
    public int Papers { get; set; }
    public int Reviews { get; set; }
    public bool IsFrozen { get; set; }
}

/// <summary>
/// Per-user progress state: what the goal and freezes are. Activity lives in
/// <see cref="StudyDay"/>; rank is per body and lives in
/// <see cref="LeaderboardModels.WeeklyPoints"/> so leaderboards stay separated by body.
/// </summary>
public class UserProgress : BaseDatabaseClass
{
    public long UserId { get; set; }
    public int WeeklyGoal { get; set; } = ProgressRules.DefaultWeeklyGoal;
    /// <summary>How many free passes the student holds.</summary>
    public int FreezesHeld { get; set; }
    public int LongestStreak { get; set; }
    /// <summary>Whether this student chose to be on leaderboards at all. Off by default.</summary>
    public bool LeaderboardOptIn { get; set; }
    /// <summary>The code this student can give to another student.</summary>
    [MaxLength(12)]
    public string? InviteCode { get; set; }
    public long? ReferredByUserId { get; set; }
    public DateTime? ReferredOn { get; set; }
}

public static class ProgressRules
{
    public const int DefaultWeeklyGoal = 3;
    public const int MaxFreezes = 2;
    public const int FreezeEvery = 7;
    public static readonly int[] StreakMilestones = { 3, 7, 14, 30, 60, 100, 365 };
    public static readonly int[] PaperMilestones = { 1, 5, 10, 25, 50, 100 };
    public static readonly int[] DrillMilestones = { 1, 7, 30, 100 };

    /// <summary>
    /// Days studied in a row, ending today, or yesterday while today has no study yet.
    /// </summary>
    public static int Streak(IReadOnlySet<DateTime> days, DateTime today)
    {
        // Today without study yet keeps yesterday's streak: studied Monday to Wednesday, the
        // streak is 3 on Thursday morning and 0 by Friday.
        var day = days.Contains(today) ? today : today.AddDays(-1);
        var count = 0;
        // Days must be exact midnight values; a date carrying a time of day never matches.
        while (days.Contains(day))
        {
            count++;
            day = day.AddDays(-1);
        }
        return count;
    }

    /// <summary>
    /// The streak with missed days bridged by freezes, and how many days the freezes cover.
    /// </summary>
    public static (int, int) Protected(IReadOnlySet<DateTime> days, DateTime today, int freezes)
    {
        var streak = Streak(days, today);
        // Freezes only bridge a streak that has already broken; an unbroken one is returned as is.
        if (streak > 0 || freezes == 0)
        {
            return (streak, 0);
        }

        // With no study before today this yields DateTime's default, which is treated as no
        // history.
        var last = days.Where(d => d < today).DefaultIfEmpty().Max();
        if (last == default)
        {
            return (0, 0);
        }

        // Gap days between the last study and today, not counting today: last studied Monday,
        // today Thursday gives 2.
        var missed = (int)(today - last).TotalDays - 1;
        // Each missed day needs one freeze; with too few the streak is 0.
        if (missed > freezes)
        {
            return (0, 0);
        }

        // The count includes the frozen days: four days ending Monday plus 2 missed gives (6, 2).
        return (Streak(days, last) + missed, missed);
    }

    /// <summary>The Monday of the week the day falls in.</summary>
    public static DateTime WeekStart(DateTime day) =>
        day.AddDays(-(((int)day.DayOfWeek + 6) % 7));

    /// <summary>Today's date in the student's timezone; UTC when the zone is unknown.</summary>
    public static DateTime LocalDay(DateTime utcNow, string timeZone)
    {
        // A blank, unknown or unreadable zone falls back to the UTC date.
        if (!string.IsNullOrWhiteSpace(timeZone) && TryZone(timeZone, out var zone))
        {
            // Marking the value as UTC stops ConvertTimeFromUtc rejecting a Local-kind input.
            return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utcNow, DateTimeKind.Utc), zone).Date;
        }
        return utcNow.Date;
    }

    public static bool TryZone(string timeZone, out TimeZoneInfo zone)
    {
        try
        {
            zone = TimeZoneInfo.FindSystemTimeZoneById(timeZone);
            return true;
        }
        catch (Exception)
        {
            // C# requires the out value to be set on failure too.
            zone = TimeZoneInfo.Utc;
            return false;
        }
    }
}

/// <summary>
/// What the progress screen shows.
/// </summary>
public sealed class ProgressModel
{
    public int Streak { get; set; }
    public int LongestStreak { get; set; }
    public bool StudiedToday { get; set; }
    public int FreezesHeld { get; set; }
    /// <summary>How many of <see cref="Streak"/>'s days a freeze is covering right now.</summary>
    public int FreezeCovering { get; set; }
    public int WeeklyGoal { get; set; }
    /// <summary>Distinct days studied this week, in the student's timezone.</summary>
    public int WeekDone { get; set; }
    public string Today { get; set; } = string.Empty;
    public string TimeZone { get; set; } = "UTC";
    public List<ProgressDay> Week { get; set; } = new();
    /// <summary>Every milestone already passed.</summary>
    public List<Milestone> Achieved { get; set; } = new();
    public List<Milestone> Next { get; set; } = new();
}

public sealed class ProgressDay
{
    /// <summary>Day start, in the student's timezone.</summary>
    public string Day { get; set; } = string.Empty;
    public bool IsToday { get; set; }
    public bool Studied { get; set; }
    public bool Frozen { get; set; }
    public bool IsFuture { get; set; }
}

public sealed class Milestone
{
    public string Kind { get; set; } = string.Empty;
    public int Target { get; set; }
    /// <summary>How far towards it.</summary>
    public int Current { get; set; }
    public string Title { get; set; } = string.Empty;
}

public sealed class WeeklyGoalRequestModel
{
    public int DaysPerWeek { get; set; }
}

public sealed class TimeZoneRequestModel
{
    public string TimeZone { get; set; } = string.Empty;
}
