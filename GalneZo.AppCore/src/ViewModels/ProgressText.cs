using GalneZo.AppCore.Localization;
using GalneZo.Domain.Models.DatabaseModels.ProgressModels;
using System.Globalization;

namespace GalneZo.AppCore.ViewModels;

/// <summary>
/// One day of the personal weekly streak, already markup-ready.
/// Description doubles as the accessibility label so an automation tool
/// reports "Monday: studied", not just the letter "M".
/// </summary>
public sealed record WeekDayItem(string Letter, string Name,
    bool Studied, bool Frozen, bool IsToday, bool IsFuture)
{
    public bool IsMissed => !Studied && !Frozen && !IsFuture && !IsToday;

    /// <summary>
    /// Order sets precedence: a day both studied and frozen reads "studied".
    /// </summary>
    public string Description => Loc.F("{0}: {1}", Name,
        Studied ? Loc.T("studied")
        : Frozen ? Loc.T("covered by a freeze")
        : IsFuture ? Loc.T("to come")
        : IsToday ? Loc.T("not yet")
        : Loc.T("missed"));
}

public sealed record MilestoneItem(string Title, string Detail, bool Achieved);

/// <summary>Pure text/data projection of a <see cref="ProgressModel"/>.</summary>
public static class ProgressText
{
    public static string StreakTitle(ProgressModel p) => p.Streak switch
    {
        0 => Loc.T("Start a streak today"),
        1 => Loc.T("1-day streak"),
        _ => Loc.F("{0}-day streak", p.Streak),
    };

    /// <summary>The line under the streak's big number.</summary>
    public static string Summary(ProgressModel p)
    {
        // Active freezes take over the whole line; the weekly count and saved freezes are then not
        // shown.
        if (p.FreezeCovering > 0)
            return p.FreezeCovering == 1
                ? Loc.T("A freeze is covering yesterday - study today to keep your streak")
                : Loc.F("Freezes are covering {0} missed days - study today to keep your streak", p.FreezeCovering);

        // Going over the goal also counts as reached.
        string line = Loc.F("{0} of {1} days this week", p.WeekDone, p.WeeklyGoal)
            + (p.WeekDone >= p.WeeklyGoal ? Loc.T(" - goal reached") : string.Empty);

        string banked = p.FreezesHeld switch
        {
            0 => string.Empty,
            1 => Loc.T(" · 1 freeze saved"),
            _ => Loc.F(" · {0} freezes saved", p.FreezesHeld),
        };
        return line + banked;
    }

    /// <summary>The week's weekday pips, localised.</summary>
    public static IEnumerable<WeekDayItem> Week(ProgressModel p) =>
        p.Week.Select(d =>
        {
            // Throws FormatException unless Day is exactly yyyy-MM-dd. The invariant culture keeps
            // parsing independent of the user's culture.
            DateTime date = DateTime.ParseExact(d.Day, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            string name = date.ToString("dddd", CultureInfo.CurrentCulture);
            // ShortestDayNames starts at Sunday, matching DayOfWeek where Sunday is 0.
            // GetNextTextElement keeps the first whole text element, so a surrogate pair or
            // combining mark is never split.
            return new WeekDayItem(
                StringInfo.GetNextTextElement(CultureInfo.CurrentCulture.DateTimeFormat.ShortestDayNames[(int)date.DayOfWeek]),
                name, d.Studied, d.Frozen, d.IsToday, d.IsFuture);
        });
}
