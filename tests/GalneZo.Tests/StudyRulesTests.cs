/*
 * Unit tests for the rules and English copy behind Home, readiness, progress, the study plan and
 * the drill, run without UI or server. Readiness predicts a score from recent mock results and
 * rates its confidence by how many mocks there are and how recent the last one is. The text
 * helpers turn models into sentences on a band or grade scale, and the drill picker first filters
 * a paper to standalone objective questions, then orders candidates. Most copy tests share the
 * Bands profile.
 */
using GalneZo.AppCore.ViewModels;
using GalneZo.Domain.Constant;
using GalneZo.Domain.Models.DatabaseModels.DrillModels;
using GalneZo.Domain.Models.DatabaseModels.ExamProfileModels;
using GalneZo.Domain.Models.DatabaseModels.ProgressModels;
using GalneZo.Domain.Models.DatabaseModels.ReadinessModels;
using GalneZo.Domain.Models.DatabaseModels.StudyPlanModels;

namespace GalneZo.Tests;

/// <summary>The rules and copy that Home, readiness, progress, the plan and the drill rest on.</summary>
public class StudyRulesTests
{
    /// <summary>
    /// A band scale up to 9 in half steps; as the tests below show, a percentage of 67 reads Band
    /// 6.5, while 68, 70 and 72 all read Band 7.0.
    /// </summary>
    private static readonly ExamProfileModel Bands = new() { ScoreScale = "Band", ScaleMax = 9, ScaleStep = 0.5m, ScaleLabel = "Band" };

    /// <summary>
    /// Scores come newest first. [80, 60] gives 71, above the plain mean of 70, so the newer score
    /// weighs more; in the second row the sixth and oldest score, 0, leaves the result at 90, so
    /// only the newest five count.
    /// </summary>
    [Theory]
    [InlineData(new[] { 80, 60 }, 71)]
    [InlineData(new[] { 90, 90, 90, 90, 90, 0 }, 90)]
    public void Readiness_weighs_the_newest_five_mocks_most(int[] newestFirst, int expected)
        => Assert.Equal(expected, ReadinessRules.Predict(newestFirst));

    /// <summary>
    /// With no mocks the prediction is null, not 0.
    /// </summary>
    [Fact]
    public void Readiness_predicts_nothing_without_mocks()
        => Assert.Null(ReadinessRules.Predict([]));

    /// <summary>
    /// No mocks gives None, one gives Low, three gives Medium; four mocks give High with the last
    /// one 30 days back but Medium at 31, so 30 days is the last day that still counts for High.
    /// </summary>
    [Theory]
    [InlineData(0, 0, "None")]
    [InlineData(1, 0, "Low")]
    [InlineData(3, 1, "Medium")]
    [InlineData(4, 30, "High")]
    [InlineData(4, 31, "Medium")]
    public void Readiness_confidence_needs_several_recent_mocks(int mocks, int daysSinceLast, string expected)
        => Assert.Equal(expected, ReadinessRules.Confidence(mocks, daysSinceLast));

    /// <summary>
    /// Positive gaps read above, zero reads right on, negative ones read below with the sign
    /// dropped, and 1 takes the singular "point"; a null gap gives null text.
    /// </summary>
    [Theory]
    [InlineData(null, null)]
    [InlineData(1, "1 point above the pass mark")]
    [InlineData(0, "Right on the pass mark")]
    [InlineData(-7, "7 points below the pass mark")]
    public void Readiness_says_how_far_from_the_pass_mark(int? points, string? expected)
        => Assert.Equal(expected, ReadinessText.Pass(new ReadinessModel { PointsFromPass = points }, ExamProfileModel.Default(1)));

    [Fact]
    public void Readiness_copy_follows_the_evidence_and_the_scale()
    {
        // On the grade scale 62 lies between B's 60 and A's 80, so it reads B with the percentage
        // beside it, while Bands shows only the band. With no prediction the summary asks for a
        // mock, and Confidence is lower-cased inside the sentence.
        var grades = new ExamProfileModel { ScoreScale = "Grade", Grades = [new() { Grade = "A", MinPercent = 80 }, new() { Grade = "B", MinPercent = 60 }] };
        Assert.Equal("Predicted B (62%) · high confidence", ReadinessText.Summary(new ReadinessModel { Predicted = 62, Confidence = "High" }, grades));
        Assert.Equal("Predicted Band 6.5 · medium confidence", ReadinessText.Summary(new ReadinessModel { Predicted = 67, Confidence = "Medium" }, Bands));
        Assert.Equal("Take a full mock paper to see how ready you are", ReadinessText.Summary(new ReadinessModel(), Bands));
        Assert.Equal("Based on 3 mocks · medium confidence", ReadinessText.Confidence(new ReadinessModel { Confidence = "Medium", MockCount = 3 }));
    }

    /// <summary>
    /// A covering freeze takes the whole line ahead of the weekly goal; otherwise the line gives
    /// done of goal days, adds "goal reached" when done is past the goal (4 of 3), and names saved
    /// freezes in singular or plural.
    /// </summary>
    [Theory]
    [InlineData(1, 3, 3, 2, "A freeze is covering yesterday - study today to keep your streak")]
    [InlineData(0, 4, 3, 2, "4 of 3 days this week - goal reached · 2 freezes saved")]
    [InlineData(0, 1, 3, 1, "1 of 3 days this week · 1 freeze saved")]
    public void Progress_line_puts_a_covering_freeze_first_then_the_goal(int covering, int done, int goal, int held, string expected)
        => Assert.Equal(expected, ProgressText.Summary(new ProgressModel { FreezeCovering = covering, WeekDone = done, WeeklyGoal = goal, FreezesHeld = held }));

    [Fact]
    public void Progress_week_reads_exact_days_and_names_each_state()
    {
        // The first day parses to Monday, giving its letter and name; a day that is both studied
        // and frozen reads studied, an unstudied day before today is missed while today itself is
        // not.
        var week = ProgressText.Week(new ProgressModel { Week = [new() { Day = "2025-06-02", Studied = true, Frozen = true }, new() { Day = "2025-06-03" }, new() { Day = "2025-06-04", IsToday = true }] }).ToList();
        Assert.Equal(("M", "Monday: studied"), (week[0].Letter, week[0].Description));
        Assert.True(week[1].IsMissed && !week[2].IsMissed);
        Assert.Equal("Wednesday: not yet", week[2].Description);
        // A date without leading zeros throws FormatException, and only once ToList enumerates the
        // sequence.
        Assert.Throws<FormatException>(() => ProgressText.Week(new ProgressModel { Week = [new() { Day = "2025-6-2" }] }).ToList());
    }

    [Fact]
    public void Plan_copy_asks_for_the_outcome_and_says_when_the_target_is_on_track()
    {
        // Summary counts Done against the two Items. Target says "on track" for 72 against 70 but
        // not for 68, even though both then read Band 7.0, because the check uses the raw numbers.
        // With no target and AskOutcome set there is no target line, and the summary asks how the
        // real exam went.
        var plan = new StudyPlanModel { Done = 1, Items = [new(), new()], Target = 70, Predicted = 72 };
        Assert.Equal("1 of 2 done this week", StudyPlanText.Summary(plan));
        Assert.Equal("Target Band 7.0 · predicted Band 7.0 - on track", StudyPlanText.Target(plan, Bands));
        plan.Predicted = 68;
        Assert.Equal("Target Band 7.0 · predicted Band 7.0", StudyPlanText.Target(plan, Bands));
        plan.Target = null;
        plan.AskOutcome = true;
        Assert.Null(StudyPlanText.Target(plan, Bands));
        Assert.Equal("How did the real exam go? Tell us", StudyPlanText.Summary(plan));
    }

    [Fact]
    public void Drill_takes_objective_questions_not_behind_a_stimulus()
    {
        var single = QuestionTypeConstant.TextQuestionSingleChoiceObjectiveAnswer;
        var paper = new[] { (1L, single), (2L, QuestionTypeConstant.Passage), (3L, single), (4L, QuestionTypeConstant.TextQuestionSmallTextAnswer),
            (5L, QuestionTypeConstant.QuestionDemacator), (6L, QuestionTypeConstant.TextQuestionNumericAnswer), (7L, QuestionTypeConstant.TextQuestionLargeTextAnswer) };
        // Only single-choice and numeric questions are kept; passages, the demarcator and
        // free-text types are dropped, and 3 is dropped though single-choice because it comes
        // after the passage at 2, while 6, after the demarcator at 5, is kept.
        Assert.Equal([1L, 6L], DrillPicker.Standalone(paper));
    }

    [Fact]
    public void Drill_puts_due_reviews_first_then_unseen_weak_topics_then_unseen_others()
    {
        // Topic 1 is weak: seven seen and three unseen questions; topic 2 has ten unseen ones.
        var candidates = Enumerable.Range(100, 20).Select(id => new DrillCandidate(id, 1, id < 110 ? 1 : 2, id < 107)).ToList();
        // Due reviews come first with the duplicate 50 removed, and only three are taken here, so
        // 53 is left out; next come unseen questions of topic 1 (107-109), then unseen ones of
        // topic 2, up to DrillRules.Size, while the seen questions 100-106 are never picked.
        var picked = DrillPicker.Pick(7, [50, 50, 51, 52, 53], candidates, new Dictionary<long, int> { [1] = 4, [2] = 0 });

        Assert.Equal(DrillRules.Size, picked.Count);
        Assert.Equal([50L, 51L, 52L], picked.Take(3));
        Assert.All(picked.Skip(3).Take(3), id => Assert.InRange(id, 107, 109));
        Assert.All(picked.Skip(6), id => Assert.InRange(id, 110, 119));
        // A second call with equal input returns the same list, so the pick is deterministic.
        Assert.Equal(picked, DrillPicker.Pick(7, [50, 50, 51, 52, 53], candidates, new Dictionary<long, int> { [1] = 4, [2] = 0 }));
    }
}
