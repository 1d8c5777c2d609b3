using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace GalneZo.Domain.Models.DatabaseModels.LeaderboardModels
{
    /// <summary>A user's own row, and the bucket answers.</summary>
    public sealed class LeaderboardModel
    {
        public long ExaminationBodyId { get; set; }
        /// <summary>The Monday this leaderboard belongs to — the one refresh writes.</summary>
        public string WeekStart { get; set; } = string.Empty;
        public bool Joined { get; set; }
        public int MyPoints { get; set; }
        public int? MyPlace { get; set; }
        /// <summary>People on the board, so the app can say "of n".</summary>
        public int People { get; set; }
        public List<LeaderboardRow> Rows { get; set; } = new List<LeaderboardRow>();
    }

    public sealed class LeaderboardRow
    {
        public int Place { get; set; }
        public string Name { get; set; } = string.Empty;
        public int Points { get; set; }
        public bool IsMe { get; set; }
    }

    /// <summary>The switch behind the privacy note's "Private — your name is shown as first name and initial".</summary>
    public sealed class LeaderboardJoinRequestModel
    {
        public bool Join { get; set; }
    }

    /// <summary>The rules the refresh and the read agree on — one definition, asked in tests too.</summary>
    public static class LeaderboardRules
    {
        /// <summary>Points for an objective drill, a mock paper, and a reviewed (self-marked) answer.
        /// The three behaviours the product is built on, made worth one number.</summary>
        public const int DrillPoints = 20;
        public const int PaperPoints = 10;
        public const int ReviewPoints = 2;

        /// <summary>The cap per person per bucket per day — a studious learner is not always first.</summary>
        public const int PapersPerDay = 3;
        public const int ReviewsPerDay = 30;

        /// <summary>The Monday of the current week: buckets refresh on Mondays, UTC.</summary>
        public static DateTime WeekStart(DateTime utcNow)
        {
            // DayOfWeek counts Sunday as 0, so this maps Monday to 0 and Sunday to 6. A Sunday
            // steps back six days and never forward to the next Monday.
            int daysFromMonday = ((int)utcNow.DayOfWeek + 6) % 7;
            // Date drops the time of day, so every moment of one week gives the same midnight
            // value.
            return utcNow.Date.AddDays(-daysFromMonday);
        }

        /// <summary>The first name and the last name's initial, or "A learner" when there is no first name.</summary>
        public static string DisplayName(string firstName, string lastName)
        {
            string first = (firstName ?? string.Empty).Trim();
            string last = (lastName ?? string.Empty).Trim();
            // An empty or blank first name gives "A learner" even when a last name is present.
            if (first.Length == 0) return "A learner";
            // Only the first word of the first name is kept, so "Mary Ann" becomes "Mary". The
            // trimmed name is not empty here, so there is always a first entry.
            first = first.Split(' ', StringSplitOptions.RemoveEmptyEntries)[0];
            return last.Length > 0 ? $"{first} {char.ToUpperInvariant(last[0])}." : first;
        }

        /// <summary>Ranks descending: a tie shares a place, and the next place skips what was taken —
        /// 1, 2, 2, 4, never 1, 2, 2, 3.</summary>
        public static List<int> Places(IReadOnlyList<int> pointsDescending)
        {
            List<int> places = new List<int>();
            for (int i = 0; i < pointsDescending.Count; i++)
            {
                // A tie is only checked against the entry just before it, so the input must
                // already be sorted: 90, 80, 80, 70 gives 1, 2, 2, 4. Empty input gives an empty
                // list.
                places.Add(i > 0 && pointsDescending[i] == pointsDescending[i - 1] ? places[i - 1] : i + 1);
            }
            return places;
        }

        /// <summary>The board length — fifty names on a phone is a list, not a leaderboard.</summary>
        public const int Top = 50;
    }
}
