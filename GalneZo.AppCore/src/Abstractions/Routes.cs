using System.Threading.Tasks;

namespace GalneZo.AppCore.Abstractions;

/// <summary>Shell route names. The same constants address pages the user can open directly and
/// the pages that finish a task, so calling code says what it means.</summary>
public static class Routes
{
    // Special case (unauthenticated)
    public const string Welcome = "welcome";
    public const string SignIn = "signin";
    public const string DeleteAccount = "delete-account";

    // Behind the sign-in wall (unauthenticated before the wall drops)
    public const string EmailSignIn = "signin-email";  // with email/password fields

    // Primary shell tabs
    public const string Home = "home";
    /// <summary>
    /// The tab routes are restored through the Tabs array below, so a new tab has to be added there
    /// too.
    /// </summary>
    public const string Exams = "exams";
    public const string Results = "results";
    public const string Me = "me";

    // Pushed pages
    public const string ExamBody = "exam-body";
    /// <summary>
    /// Has the same string as Params.Paper, but one names a route and the other a parameter key.
    /// </summary>
    public const string Paper = "paper";
    /// <summary>
    /// "exam" differs from the Exams tab's "exams" by one letter, so a typo reaches a different
    /// page.
    /// </summary>
    public const string ExamScreen = "exam";
    public const string Result = "result";
    public const string Plans = "plans";
    public const string Community = "community";
    public const string Post = "post";
    public const string Competitions = "competitions";
    public const string Competition = "competition";
    public const string Ranking = "ranking";
    public const string Readiness = "readiness";   // "pass this exam"
    public const string Progress = "progress";      // the per body view
    public const string StudyPlan = "study-plan";
    public const string Leaderboard = "leaderboard";
    public const string Invite = "invite";
    public const string OfflinePapers = "offline-papers";

    /// <summary>The four tabs in order, for restoring the last selection.</summary>
    public static readonly string[] Tabs = { Home, Exams, Results, Me };

    /// <summary>Parameter names shared between pushes and the pages that read them, so the
    /// two cannot silently drift apart on a typo.</summary>
    public static class Params
    {
        /// <summary>
        /// These values are the keys of the parameter dictionary, so the pushing side and the
        /// reading side must both use the constant.
        /// </summary>
        public const string ExamBodyId = "examBodyId";
        public const string ExamBodyName = "examBodyName";
        public const string ExaminationId = "examinationId";
        public const string ResultId = "resultId";
        public const string SessionId = "sessionId";
        public const string PostId = "postId";
        public const string CompetitionId = "competitionId";
        public const string Paper = "paper";
        public const string Practice = "practice";
        public const string Review = "review";
        public const string PaywallSource = "paywallSource";
        public const string PaywallPlan = "paywallPlan";
        public const string PaywallPaper = "paywallPaper";
        public const string Drill = "drill";        // "a quick drill"
        public const string Offline = "offline";
        /// <summary>
        /// Goes with ReturnParameters, which holds the parameters to pass when going back to this
        /// route.
        /// </summary>
        public const string ReturnRoute = "returnRoute";
        public const string ReturnParameters = "returnParameters";
    }
}

/// <summary>
/// The order fixes each member's underlying value; Android is 0 and is the default.
/// </summary>
public enum AppPlatform
{
    Android,
    iOS,
    Windows,
    Linux,
    MacOS,
}

/// <summary>One contract for reporting the installed app version to whatever the host has
/// wired up.</summary>
public interface IAppUpdates
{
    /// <summary>Reports the installed version to the host.</summary>
    Task CheckAsync();
}
