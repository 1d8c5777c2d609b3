using GalneZo.Domain.Constant;

namespace GalneZo.Domain.Models.DatabaseModels.RecommendationModels;

public sealed class RecommendationInput
{
    public long FromExaminationId { get; set; }
    public long FromTierId { get; set; }
    public long? WeakTopicId { get; set; }
    public int? WeakTopicPercent { get; set; }
    /// <summary>
    /// Below NewLearnerPapers (2) the student counts as a new learner in Score.
    /// </summary>
    public int FinishedInBody { get; set; }
    public string WeakTopicName { get; set; } = string.Empty;
    public List<PaperCandidate> Candidates { get; set; } = new();
}

public sealed class RecommendationPick
{
    public PaperCandidate? Next { get; set; }
    public PaperCandidate? Upgrade { get; set; }
    public bool IsGap { get; set; }
    public string Method { get; set; } = RecommendationRules.Rules;
    public string Reason { get; set; } = string.Empty;
    public string GapNote { get; set; } = string.Empty;
}

/// <summary>
/// What to suggest next to a student who just finished a paper of one body.
/// A paper is scored by how much it works on the student's weak topic, its
/// scope, whether the student started or finished it, its tier and, once it
/// has been shown <see cref="LearnAfterShown"/> times, how often it was
/// finished after being shown.
/// </summary>
public static class RecommendationRules
{
    public const int LearnAfterShown = 20;
    /// <summary>
    /// A learned finish rate is measured against this: 12 finished of 20 shown adds 3 × (0.6 − 0.3)
    /// = +0.9; 3 of 20 adds −0.45.
    /// </summary>
    public const double BaselineFinishRate = 0.3;
    /// <summary>
    /// The share of picks that take one of the next two papers instead of the
    /// top one, so a student who never tries others still sees movement.
    /// </summary>
    public const double ExploreRate = 0.1;
    /// <summary>How much weak-topic share counts as this paper addressing that topic.</summary>
    public const double FocusShare = 0.25;
    /// <summary>
    /// A student with fewer finished papers in the body than this is a new
    /// learner: full mocks and long papers count against a paper.
    /// </summary>
    public const int NewLearnerPapers = 2;
    /// <summary>
    /// Only papers strictly longer than this cost a new learner a point; exactly 75 minutes does
    /// not.
    /// </summary>
    public const int LongPaperMinutes = 75;

    public const string Rules = "Rules";
    public const string Learned = "Learned";
    public const string Explore = "Explore";

    public static double Score(PaperCandidate c, RecommendationInput input, out bool learned)
    {
        var newLearner = input.FinishedInBody < NewLearnerPapers;
        var score = 0.0;

        if (input.WeakTopicId.HasValue)
        {
            var id = input.WeakTopicId.Value;
            // Shares are fractions: a paper half on the weak topic adds 4 × 0.5 = 2. A paper
            // without the topic adds nothing.
            score += 4.0 * (c.TopicShares.TryGetValue(id, out var share) ? share : 0.0);
        }

        // Full mocks count against new learners only; for everyone else they fall to the default
        // 0.
        score += c.Scope switch
        {
            "Focused" or "TopicDrill" => 1,
            "General" => 0.5,
            "FullMock" when newLearner => -3,
            _ => 0
        };

        if (newLearner && c.Minutes > LongPaperMinutes)
        {
            score -= 1;
        }

        // Finished is checked first, so a finished paper scores −2 whether or not Started is set.
        score += c.Finished ? -2 : c.Started ? -0.5 : 1.5;

        // Same tier +0.5, one tier up +0.3, any lower −0.3, two or more up −1.
        score += (TierRank(c.TierId) - TierRank(input.FromTierId)) switch
        {
            < 0 => -0.3,
            0 => 0.5,
            1 => 0.3,
            _ => -1
        };

        learned = c.Shown >= LearnAfterShown;
        if (learned)
        {
            // Shown is at least LearnAfterShown here, so the division is never by zero.
            score += 3.0 * ((double)c.FinishedAfterShown / c.Shown - BaselineFinishRate);
        }

        return score;
    }

    /// <summary>
    /// Decide what to show beside a finished paper. The finished paper itself is
    /// never suggested. <see cref="RecommendationPick.Next"/> is the best paper open
    /// to the student (now and then one of the next two instead);
    /// <see cref="RecommendationPick.Upgrade"/> is a paper not open to them that
    /// scores clearly higher or works on their weak topic.
    /// </summary>
    public static RecommendationPick Pick(RecommendationInput input, Random random)
    {
        var pick = new RecommendationPick();
        // Ties go to the shorter paper, then the lower id, so equal scores always rank the same
        // way.
        var ranked = input.Candidates
            .Where(c => c.ExaminationId != input.FromExaminationId && c.Questions > 0 && c.Scope != "Diagnostic")
            .Select(c => (c, score: Score(c, input, out var learned), learned))
            .OrderByDescending(x => x.score)
            .ThenBy(x => x.c.Minutes)
            .ThenBy(x => x.c.ExaminationId)
            .ToList();

        var eligible = ranked.Where(x => x.c.OpenToUser).ToList();
        if (eligible.Count > 0)
        {
            var top = eligible[0];
            pick.Method = top.learned ? Learned : Rules;
            // Exploring needs a second open paper. It takes index 1, or 1 or 2 when three or more
            // are open, and overrides a Learned method.
            if (eligible.Count > 1 && random.NextDouble() < ExploreRate)
            {
                top = eligible[1 + random.Next(Math.Min(2, eligible.Count - 1))];
                pick.Method = Explore;
            }
            pick.Next = top.c;
            // The upgrade margin is measured from the paper actually shown, which after exploring
            // can be below the top score.
            var nextScore = top.score;

            // && binds tighter than ||, so a locked paper qualifies by beating Next by more than
            // 0.5 or by focusing on the weak topic. With no match the default tuple has a null c.
            var upgrade = ranked.FirstOrDefault(x => !x.c.OpenToUser
                && (x.score > nextScore + 0.5
                    || input.WeakTopicId is { } t
                    && x.c.TopicShares.GetValueOrDefault(t) >= FocusShare));
            if (upgrade.c is not null)
                pick.Upgrade = upgrade.c;
        }
        else if (ranked.Count > 0)
        {
            // With nothing open, the best locked paper becomes the upgrade and no margin is
            // required.
            pick.Upgrade = ranked[0].c;
        }

        var topic = input.WeakTopicId;
        // Coverage looks at every candidate except the finished paper, including locked ones and
        // ones dropped from the ranking.
        if (topic is { } id && !input.Candidates.Any(c => c.ExaminationId != input.FromExaminationId
                && c.TopicShares.GetValueOrDefault(id) >= FocusShare))
        {
            pick.IsGap = true;
            pick.GapNote = $"A paper focused on {input.WeakTopicName}";
        }
        else if (ranked.Count == 0)
        {
            pick.IsGap = true;
            pick.GapNote = "Any next paper after this one";
        }

        // When nothing is open, the reason describes the upgrade instead.
        pick.Reason = ReasonFor(pick.Next ?? pick.Upgrade, input);
        return pick;
    }

    public static string ReasonFor(PaperCandidate? paper, RecommendationInput input)
    {
        if (paper is null)
        {
            return string.Empty;
        }
        if (input.WeakTopicId is { } topic && paper.TopicShares.GetValueOrDefault(topic) >= FocusShare)
        {
            // The percent is left out when it is unknown.
            var pct = input.WeakTopicPercent is { } p ? $" ({p}%)" : string.Empty;
            return $"{input.WeakTopicName} cost you the most{pct}. This paper works on it.";
        }
        return paper.Scope switch
        {
            "Focused" or "TopicDrill" => $"A shorter paper on one part of the exam - about {paper.Minutes} minutes.",
            "FullMock" => "A full mock, like the real exam. Set aside the time before you start.",
            _ => "The next paper to try."
        };
    }

    public static int TierRank(long tierId)
    {
        if (tierId == ExaminationTeirConstant.PupilExam) return 1;
        if (tierId == ExaminationTeirConstant.StandardExam) return 2;
        if (tierId == ExaminationTeirConstant.AdvancedExam) return 3;
        if (tierId == ExaminationTeirConstant.ProExam) return 4;
        // Tiers not listed here rank 0, below the pupil tier.
        return 0;
    }
}
