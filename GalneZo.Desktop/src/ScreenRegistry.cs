/*
 * Maps each route string to a pair of View and ViewModel types, held in one static dictionary that
 * is built once on first use of the class. Callers resolve a route through For, which returns a
 * placeholder pair rather than throwing when the key is missing. The placeholder's ViewModel is
 * declared here with no members of its own.
 */
using System;
using System.Collections.Generic;
using GalneZo.AppCore.ViewModels;

namespace GalneZo.Desktop;

/// <summary>The application's screens — each maps a route segment to the shared
/// AppCore ViewModel and its View. An unknown route falls back to the pending
/// placeholder screen.</summary>
public static class ScreenRegistry
{
    /// <summary>
    /// The only route key exposed as a constant, so other code can name this screen without
    /// repeating the literal.
    /// </summary>
    public const string Startup = "startup";

    /// <summary>
    /// Keys use the default case-sensitive string comparer, so "Home" is not "home" and would
    /// resolve to the placeholder. Adding a screen means adding one entry pairing its View type
    /// with its ViewModel type.
    /// </summary>
    private static readonly Dictionary<string, (Type View, Type ViewModel)> Screens = new()
    {
        [Startup] = (typeof(Views.StartupView), typeof(StartupViewModel)),
        ["welcome"] = (typeof(Views.WelcomeView), typeof(WelcomeViewModel)),
        ["signin"] = (typeof(Views.SignInView), typeof(SignInViewModel)),
        ["signin-email"] = (typeof(Views.EmailSignInView), typeof(EmailSignInViewModel)),
        ["home"] = (typeof(Views.HomeView), typeof(HomeViewModel)),
        ["exams"] = (typeof(Views.ExamsView), typeof(ExamsViewModel)),
        ["exam"] = (typeof(Views.ExamScreenView), typeof(ExamScreenViewModel)),
        ["results"] = (typeof(Views.ResultsView), typeof(ResultsViewModel)),
        ["result"] = (typeof(Views.ResultView), typeof(ResultViewModel)),
        ["exam-body"] = (typeof(Views.ExamBodyView), typeof(ExamBodyViewModel)),
        ["paper"] = (typeof(Views.PaperView), typeof(PaperViewModel)),
        ["me"] = (typeof(Views.MeView), typeof(MeViewModel)),
        ["plans"] = (typeof(Views.PlansView), typeof(PlansViewModel)),
        ["readiness"] = (typeof(Views.ReadinessView), typeof(ReadinessViewModel)),
        ["progress"] = (typeof(Views.ProgressView), typeof(ProgressViewModel)),
        ["study-plan"] = (typeof(Views.StudyPlanView), typeof(StudyPlanViewModel)),
        ["leaderboard"] = (typeof(Views.LeaderboardView), typeof(LeaderboardViewModel)),
        ["invite"] = (typeof(Views.InviteView), typeof(InviteViewModel)),
        ["offline-papers"] = (typeof(Views.OfflinePapersView), typeof(OfflinePapersViewModel)),
        ["delete-account"] = (typeof(Views.DeleteAccountView), typeof(DeleteAccountViewModel)),
        ["community"] = (typeof(Views.CommunityView), typeof(CommunityViewModel)),
        ["post"] = (typeof(Views.PostView), typeof(PostViewModel)),
        ["competitions"] = (typeof(Views.CompetitionsView), typeof(CompetitionsViewModel)),
        ["competition"] = (typeof(Views.CompetitionView), typeof(CompetitionViewModel)),
        ["ranking"] = (typeof(Views.RankingView), typeof(RankingViewModel)),
    };

    /// <summary>
    /// For("exam") yields ExamScreenView with ExamScreenViewModel, while an unregistered route such
    /// as "settings" yields PendingView with PendingViewModel. A null route makes TryGetValue throw
    /// ArgumentNullException.
    /// </summary>
    public static (Type View, Type ViewModel) For(string route) =>
        Screens.TryGetValue(route, out var t) ? t : (typeof(Views.PendingView), typeof(PendingViewModel));
}

/// <summary>A placeholder screen for a route with no registered screen — the
/// registry's fallback, so an unknown route degrades gracefully instead of crashing.</summary>
public sealed class PendingViewModel : GalneZo.AppCore.ViewModels.ViewModelBase;
