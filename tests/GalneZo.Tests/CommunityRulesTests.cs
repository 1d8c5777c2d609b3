/*
 * Checks the rules behind the leaderboard and competitions as pure functions on fixed inputs: the
 * stage of a competition and whether it can be joined, places with ties, the start of the
 * leaderboard week, ordinal text, a ranking that marks the learner, and the cleaning of post HTML.
 */
using GalneZo.AppCore.Services;
using GalneZo.AppCore.ViewModels;
using GalneZo.Domain.Models.DatabaseModels;
using GalneZo.Domain.Models.DatabaseModels.LeaderboardModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.CompetionModels;

namespace GalneZo.Tests;

/// <summary>The rules the leaderboard and competitions rest on.</summary>
public class CommunityRulesTests
{
    /// <summary>
    /// A fixed Now keeps every date case the same from one run to the next.
    /// </summary>
    private static readonly DateTime Now = new(2026, 6, 10, 12, 0, 0);

    /// <summary>
    /// An active flag gives Running even when both dates are past. Without it, the dates decide,
    /// and an end offset of 0 still counts as running.
    /// </summary>
    [Theory]
    [InlineData(true, -10, -5, CompetitionStage.Running)]
    [InlineData(false, -1, 0, CompetitionStage.Running)]
    [InlineData(false, 1, 5, CompetitionStage.ComingUp)]
    [InlineData(false, -5, -1, CompetitionStage.Finished)]
    public void Competition_stages_go_by_the_flag_then_the_inclusive_dates(bool active, int startDays, int endDays, CompetitionStage stage)
        => Assert.Equal(stage, CompetitionRules.StageOf(
            new Competition { isActive = active, StartDate = Now.AddDays(startDays), EndDate = Now.AddDays(endDays) }, Now));

    [Theory]
    [InlineData(false, 5, true)]
    [InlineData(true, 5, false)]
    [InlineData(false, -1, false)]
    public void A_competition_can_be_joined_until_it_ends_unless_already_joined(bool registered, int endDays, bool canJoin)
        => Assert.Equal(canJoin, CompetitionRules.CanJoin(
            new Competition { IsRegistered = registered, StartDate = Now.AddDays(-3), EndDate = Now.AddDays(endDays) }, Now));

    /// <summary>
    /// Equal points share a place and the next place skips: 90, 80, 80, 70 gives 1, 2, 2, 4. An
    /// empty list gives no places.
    /// </summary>
    [Theory]
    [InlineData(new[] { 90, 80, 80, 70 }, new[] { 1, 2, 2, 4 })]
    [InlineData(new[] { 5, 5, 5 }, new[] { 1, 1, 1 })]
    [InlineData(new int[0], new int[0])]
    public void Leaderboard_ties_share_a_place_and_the_next_skips(int[] points, int[] places)
        => Assert.Equal(places, LeaderboardRules.Places(points));

    /// <summary>
    /// A Sunday just before midnight and the following Monday at midnight both map to the Monday at
    /// the start of their week.
    /// </summary>
    [Theory]
    [InlineData("2026-06-14T23:59:00", "2026-06-08")]
    [InlineData("2026-06-08T00:00:00", "2026-06-08")]
    public void The_leaderboard_week_starts_on_the_Monday_before(string utcNow, string monday)
        => Assert.Equal(DateTime.Parse(monday), LeaderboardRules.WeekStart(DateTime.Parse(utcNow)));

    /// <summary>
    /// The 11 to 13 rule goes by the last two digits, so 22 gives 22nd but 113 gives 113th.
    /// </summary>
    [Theory]
    [InlineData(1, "1st")]
    [InlineData(2, "2nd")]
    [InlineData(3, "3rd")]
    [InlineData(11, "11th")]
    [InlineData(12, "12th")]
    [InlineData(22, "22nd")]
    [InlineData(113, "113th")]
    public void Places_read_as_ordinals(int place, string text)
        => Assert.Equal(text, LeaderboardViewModel.Ordinal(place));

    [Fact]
    public void A_competition_ranking_shares_tied_places_and_marks_me()
    {
        // The rows come in unsorted. "ADA" marks the row named "ada", so the match ignores case. A
        // decimal 47.5 keeps its fraction in the text.
        var rows = RankingViewModel.Rank(
        [
            new() { UserName = "Bo", Points = 48 }, new() { UserName = "ada", Points = 50 },
            new() { UserName = "Cy", Points = 48 }, new() { UserName = "Di", Points = 47.5m },
        ], "ADA");

        Assert.Equal(
            [new RankRow(1, "ada", "50 pts", true), new RankRow(2, "Bo", "48 pts", false),
             new RankRow(2, "Cy", "48 pts", false), new RankRow(4, "Di", "47.5 pts", false)],
            rows);
    }

    /// <summary>
    /// The class attribute is dropped, and so is the img tag left unclosed at the end.
    /// </summary>
    [Fact]
    public void Post_html_keeps_plain_formatting_and_drops_a_tag_cut_off_at_the_end()
        => Assert.Equal("<p><b>Bring</b> a pen</p>",
            SimpleHtml.Clean("<p class=\"lead\"><b>Bring</b> a pen</p><img src=\"pen.png\""));
}
