// Stand-in for the app's Core API server: what a learner's study adds up to - study days and
// streaks, the review deck of missed questions and readiness - shared by the study endpoints.
using GalneZo.Domain.Models.DatabaseModels.ProgressModels;
using GalneZo.Domain.Models.DatabaseModels.ReadinessModels;

namespace GalneZo.Stubs.CoreApi;

/// <summary>The Domain's per-learner progress, with the time zone their days are counted in.</summary>
public sealed class LearnerProgress : UserProgress
{
    public string TimeZone { get; set; } = "UTC";
}

/// <summary>A missed question in a learner's review deck.</summary>
public sealed class ReviewCard
{
    public int UserId { get; set; }
    public long QuestionId { get; set; }
    /// <summary>Right answers in a row since it was last missed.</summary>
    public int Step { get; set; }
    public DateTime DueOn { get; set; }
}

/// <summary>A learner's study plan settings for one exam body.</summary>
public sealed class PlanState
{
    public int UserId { get; set; }
    public long BodyId { get; set; }
    public int? Target { get; set; }
    public bool TookRealExam { get; set; }
    public int? RealScore { get; set; }
    public DateTime? AskAgainOn { get; set; }
}

public static class Study
{
    /// <summary>
    /// The review schedule: a missed question is due at once; answered right it comes back after
    /// 3, then 7, then 21 days, and right once more it leaves the deck; answered wrong in review
    /// it comes back tomorrow and starts again.
    /// </summary>
    public static readonly int[] RightGaps = [3, 7, 21];

    /// <summary>The learner's date in the time zone they gave (UTC until they give one).</summary>
    public static DateTime Today(Store store, int userId)
        => ProgressRules.LocalDay(DateTime.UtcNow, store.ProgressOf(userId).TimeZone);

    /// <summary>Studied and frozen days alike, as the streak rules read them.</summary>
    public static HashSet<DateTime> Days(Store store, int userId)
        => store.StudyDays.Where(d => d.UserId == userId).Select(d => d.Day).ToHashSet();

    /// <summary>
    /// Counts today as a study day of the kind (StudyKinds). The first one after a gap that the
    /// freezes cover spends them on the missed days; every FreezeEvery days in a row earns one.
    /// </summary>
    public static void Studied(Store store, int userId, string kind)
    {
        var progress = store.ProgressOf(userId);
        var today = Today(store, userId);
        var day = store.StudyDays.FirstOrDefault(d => d.UserId == userId && d.Day == today);
        if (day is null)
        {
            var (_, covered) = ProgressRules.Protected(Days(store, userId), today, progress.FreezesHeld);
            for (var i = 1; i <= covered; i++)
                store.StudyDays.Add(NewDay(store, userId, today.AddDays(-i), frozen: true));
            progress.FreezesHeld -= covered;
            store.StudyDays.Add(day = NewDay(store, userId, today, frozen: false));
            var streak = ProgressRules.Streak(Days(store, userId), today);
            if (streak % ProgressRules.FreezeEvery == 0)
                progress.FreezesHeld = Math.Min(ProgressRules.MaxFreezes, progress.FreezesHeld + 1);
            progress.LongestStreak = Math.Max(progress.LongestStreak, streak);
        }
        if (kind == StudyKinds.Drill) day.Drills++;
        else if (kind == StudyKinds.Paper) day.Papers++;
        else day.Reviews++;
    }

    /// <summary>A submitted paper: its missed questions join the review deck and the day counts.</summary>
    public static void PaperMarked(Store store, Session session)
    {
        foreach (var q in store.Papers[session.ExaminationId].Questions)
            if (Marking.Mark(q, session.Answers.GetValueOrDefault(q.Id)?.Text) == false)
                Missed(store, session.UserId, q.Id);
        Studied(store, session.UserId, StudyKinds.Paper);
    }

    public static List<ReviewCard> Deck(Store store, int userId)
        => store.ReviewCards.Where(c => c.UserId == userId).ToList();

    /// <summary>A question marked wrong goes (back) into the deck, due now.</summary>
    public static void Missed(Store store, int userId, long questionId)
    {
        var card = store.ReviewCards.FirstOrDefault(c => c.UserId == userId && c.QuestionId == questionId);
        if (card is null) store.ReviewCards.Add(card = new ReviewCard { UserId = userId, QuestionId = questionId });
        card.Step = 0;
        card.DueOn = DateTime.UtcNow;
    }

    /// <summary>Moves a card on after a review answer, by <see cref="RightGaps"/>.</summary>
    public static void Reviewed(Store store, ReviewCard card, bool right)
    {
        if (!right)
        {
            card.Step = 0;
            card.DueOn = DateTime.UtcNow.AddDays(1);
        }
        else if (card.Step >= RightGaps.Length) store.ReviewCards.Remove(card);
        else card.DueOn = DateTime.UtcNow.AddDays(RightGaps[card.Step++]);
    }

    /// <summary>Marked sittings of the body, newest first.</summary>
    public static List<Session> Sittings(Store store, Account me, long bodyId)
        => store.Sessions.Where(s => s.UserId == me.Id && s.Result is not null && store.Papers[s.ExaminationId].BodyId == bodyId)
            .OrderByDescending(s => s.Result!.DateCreated).ToList();

    /// <summary>Right and marked answers per topic over the newest SessionsForTopics sittings of the body.</summary>
    public static List<ReadinessTopic> Topics(Store store, Account me, long bodyId)
        => Sittings(store, me, bodyId).Take(ReadinessRules.SessionsForTopics)
            .SelectMany(s => Marking.Topics(store, store.Papers[s.ExaminationId], s))
            .GroupBy(t => t.TopicId)
            .Select(g => new ReadinessTopic { TopicId = g.Key, Name = g.First().Name, Right = g.Sum(t => t.Right), Total = g.Sum(t => t.Marked) })
            .ToList();

    /// <summary>
    /// ReadinessRules over the newest real sittings (not practice) of the last WindowDays at the
    /// real-difficulty tiers; sittings at higher tiers count as harder.
    /// </summary>
    public static ReadinessModel Readiness(Store store, Account me, long bodyId)
    {
        var profile = store.ProfileFor(bodyId);
        var since = DateTime.UtcNow.AddDays(-ReadinessRules.WindowDays);
        var real = Sittings(store, me, bodyId).Where(s => !s.IsPractice && s.Result!.DateCreated >= since).ToList();
        bool RealTier(Session s) => ReadinessRules.RealDifficultyTiers.Contains(store.Papers[s.ExaminationId].TierId);
        var mocks = real.Where(RealTier).Take(ReadinessRules.MocksUsed).ToList();
        var harder = real.Where(s => !RealTier(s)).ToList();
        var predicted = ReadinessRules.Predict(mocks.Select(s => s.Result!.Percentage).ToList());
        var topics = Topics(store, me, bodyId).Where(t => t.Total >= ReadinessRules.MinAnswersPerTopic).OrderBy(t => t.Percentage).ToList();
        var weakest = topics.Where(t => t.Right < t.Total).Take(3).ToList();
        return new ReadinessModel
        {
            ExaminationBodyId = bodyId,
            Enabled = profile.ReadinessEnabled,
            Predicted = predicted,
            Confidence = ReadinessRules.Confidence(mocks.Count,
                mocks.Count == 0 ? 0 : (int)(DateTime.UtcNow - mocks[0].Result!.DateCreated).TotalDays),
            PassPercent = profile.PassPercent,
            PointsFromPass = predicted is { } p && profile.PassPercent is { } pass ? p - (int)Math.Round(pass) : null,
            MockCount = mocks.Count,
            Recent = mocks.Select(s => new ReadinessScore
            {
                PaperName = s.Result!.ExaminationName, Percentage = s.Result.Percentage, Date = s.Result.DateCreated
            }).ToList(),
            HarderCount = harder.Count,
            HarderAverage = harder.Count == 0 ? null : (int)Math.Round(harder.Average(s => s.Result!.Percentage)),
            TopicsPractised = topics.Count,
            TopicsTotal = store.Papers.Values.Where(x => x.BodyId == bodyId).SelectMany(x => x.Questions)
                .Where(q => q.TopicId is not null).Select(q => q.TopicId).Distinct().Count(),
            Weakest = weakest,
            Strongest = topics.Except(weakest).Reverse().Take(3).ToList()
        };
    }

    private static StudyDay NewDay(Store store, int userId, DateTime day, bool frozen) => new()
    {
        Id = store.NextId(), DateCreated = DateTime.UtcNow, CreatedById = userId, UserId = userId, Day = day, IsFrozen = frozen
    };
}
