/*
 * Exposes the interface strings as static read-only properties whose getters pass a fixed English
 * literal to Loc.T and return its result. The getters are expression-bodied, so Loc.T runs again
 * on every read and S stores no text itself; a caller that keeps a returned string keeps that one
 * result rather than following later reads. Property names are shortened forms of the text,
 * sometimes cut mid-sentence, with a numeral suffix where two texts would share a name; the
 * literal, not the name, is what reaches Loc.T, so go by the literal when choosing an entry.
 */
using System;
using System.Linq;
using System.Text.Json;
using GalneZo.Client;

namespace GalneZo.AppCore.Localization;

/// <summary>Interface strings, each looked up through <see cref="Loc"/> by its English text.</summary>
public static class S
{
    /// <summary>
    /// Only the wording lives here; this class computes nothing about when a day counts, so if that
    /// rule changes this sentence stays as it is until it is edited by hand.
    /// </summary>
    public static string ADayCountsWhenYouFinish => Loc.T("A day counts when you finish today's drill, submit a paper or answer a review.");

    public static string Account => Loc.T("Account");

    /// <summary>
    /// TalveTra is passed through Loc.T like any other literal, so it goes through the same lookup
    /// as the ordinary sentences.
    /// </summary>
    public static string TalveTra => Loc.T("TalveTra");

    public static string AlreadyHaveAnAccountSignIn => Loc.T("Already have an account? Sign in");

    public static string Answer => Loc.T("Answer");

    /// <summary>
    /// Answer2 differs from Answer only by the trailing colon and space, which belong to the
    /// literal, so the two are separate strings for Loc.T and a caller can append the answer text
    /// straight after this one.
    /// </summary>
    public static string Answer2 => Loc.T("Answer: ");

    public static string Appearance => Loc.T("Appearance");

    public static string Back => Loc.T("Back");

    public static string BrowseAllExams => Loc.T("Browse all exams");

    public static string BrowseEveryExamFreelySignIn => Loc.T("Browse every exam freely. Sign in when you want to take a paper.");

    public static string Cancel => Loc.T("Cancel");

    public static string ChangePassword => Loc.T("Change password");

    public static string CheckAnswer => Loc.T("Check answer");

    public static string Choose => Loc.T("Choose");

    public static string ChooseATarget => Loc.T("Choose a target");

    public static string ChooseAnExam => Loc.T("Choose an exam");

    public static string ChooseTheExamYourePreparingFor => Loc.T("Choose the exam you're preparing for to see its leaderboard.");

    public static string ClearTarget => Loc.T("Clear target");

    public static string Close => Loc.T("Close");

    public static string CodeFromTheEmail => Loc.T("Code from the email");

    public static string Community => Loc.T("Community");

    public static string CompeteWithOtherMinovoUsers => Loc.T("Compete with other Minovo users");

    public static string Competition => Loc.T("Competition");

    public static string Competitions => Loc.T("Competitions");

    public static string CreateAFreeAccount => Loc.T("Create a free account");

    public static string DailyStudyReminder => Loc.T("Daily study reminder");

    public static string Dark => Loc.T("Dark");

    public static string DeleteAccount => Loc.T("Delete account");

    public static string DeleteMyAccountForGood => Loc.T("Delete my account for good");

    public static string DeleteYourAccount => Loc.T("Delete your account");

    public static string Details => Loc.T("Details");

    public static string Dismiss => Loc.T("Dismiss");

    public static string Done => Loc.T("Done");

    public static string DownloadToTakeOffline => Loc.T("Download to take offline");

    /// <summary>
    /// The sample code after "e.g." is part of the same literal, so it is looked up together with
    /// its prefix as one string.
    /// </summary>
    public static string EGK7M2QX => Loc.T("e.g. K7M2QX");

    public static string EditProfile => Loc.T("Edit profile");

    public static string EmailOrUsername => Loc.T("Email or username");

    public static string Enter => Loc.T("Enter");

    /// <summary>
    /// The 30 days is fixed text inside the sentence, not a value read from elsewhere; a different
    /// period needs this literal edited.
    /// </summary>
    public static string EnterItInYourFirst30 => Loc.T("Enter it in your first 30 days so it counts for them.");

    public static string EnterTheCode => Loc.T("Enter the code");

    public static string EnterTheCodeFromTheEmail => Loc.T("Enter the code from the email");

    public static string ExamSubjectOrPaper => Loc.T("Exam, subject or paper");

    public static string Exams => Loc.T("Exams");

    /// <summary>
    /// Upper case is part of the literal, so FREE and any mixed-case wording would be different
    /// strings to Loc.T.
    /// </summary>
    public static string FREE => Loc.T("FREE");

    public static string FewerDaysAWeek => Loc.T("Fewer days a week");

    public static string FindAMockPaper => Loc.T("Find a mock paper");

    public static string FindAPaper => Loc.T("Find a paper");

    public static string FindAnExam => Loc.T("Find an exam");

    public static string FinishAPaperAndYourScore => Loc.T("Finish a paper and your score, with what to work on next, shows up here.");

    public static string FinishPayingInYourBrowser => Loc.T("Finish paying in your browser.");

    public static string FlagForReview => Loc.T("Flag for review");

    public static string ForAccountsCreatedWithAnEmail => Loc.T("For accounts created with an email and password in the app.");

    public static string ForgotPassword => Loc.T("Forgot password?");

    public static string FreePapersStayFreeAPlan => Loc.T("Free papers stay free. A plan opens the rest, with explanations as you practise.");

    public static string FriendsInviteCode => Loc.T("Friend's invite code");

    public static string FullLengthMockPapersQuickPractice => Loc.T("Full-length mock papers, quick practice, and marking that shows exactly what to work on next.");

    public static string GoingWell => Loc.T("Going well");

    public static string GotACodeFromAFriend => Loc.T("Got a code from a friend?");

    public static string GroupsAndPosts => Loc.T("Groups and posts");

    public static string GroupsOpenInTheirOwnApp => Loc.T("Groups open in their own app or your browser.");

    public static string Help => Loc.T("Help");

    public static string Home => Loc.T("Home");

    public static string HowItWorks => Loc.T("How it works");

    public static string HowReadyAmI => Loc.T("How ready am I?");

    public static string ImPreparingForThis => Loc.T("I'm preparing for this");

    public static string InviteFriends => Loc.T("Invite friends");

    public static string ItsFreeYourResultsAndProgress => Loc.T("It's free. Your results and progress are saved to your account.");

    public static string IvePaidCheckNow => Loc.T("I've paid - check now");

    public static string IveTakenTheRealExam => Loc.T("I've taken the real exam");

    public static string JoinAGroup => Loc.T("Join a group");

    public static string JoinTheCommunity => Loc.T("Join the community");

    public static string JoinThisCompetition => Loc.T("Join this competition");

    public static string JumpBackIn => Loc.T("Jump back in");

    public static string KeepMyAccount => Loc.T("Keep my account");

    public static string Language => Loc.T("Language");

    public static string Leaderboard => Loc.T("Leaderboard");

    public static string LeaveAndFinishLater => Loc.T("Leave and finish later");

    public static string LeaveOrSubmit => Loc.T("Leave or submit");

    public static string Light => Loc.T("Light");

    public static string ListeningSpeakNowTapStop => Loc.T("Listening - speak now. Press Stop when you've finished.");

    /// <summary>
    /// The ending is a single ellipsis character, not three full stops; since the exact characters
    /// are what Loc.T receives, retyping it as dots gives a different string.
    /// </summary>
    public static string MarkingYourPaper => Loc.T("Marking your paper…");

    public static string Me => Loc.T("Me");

    public static string MeetOtherMinovoUsersSwapTips => Loc.T("Meet other Minovo users, swap tips and join exam competitions.");

    public static string Milestones => Loc.T("Milestones");

    public static string Monthly => Loc.T("Monthly");

    public static string MoreDaysAWeek => Loc.T("More days a week");

    public static string MoreDetailsOptional => Loc.T("More details (optional)");

    public static string MoreExams => Loc.T("More exams");

    public static string MoveDown => Loc.T("Move down");

    public static string MoveUp => Loc.T("Move up");

    public static string MyResults => Loc.T("My results");

    public static string NoCompetitionsYetNewOnesAre => Loc.T("No competitions yet. New ones are announced here and in the community groups.");

    public static string NoOnesOnTheBoardYet => Loc.T("No one's on the board yet this week.");

    public static string NoResultsYet => Loc.T("No results yet");

    /// <summary>
    /// The quoted choice repeats DownloadToTakeOffline's text inside a longer sentence; the two
    /// literals are separate, so editing one does not change the other.
    /// </summary>
    public static string NoneYetOpenAPaperAnd => Loc.T("None yet - open a paper and choose Download to take offline.");

    public static string NotInYourPlanYet => Loc.T("Not in your plan yet");

    public static string NotNow => Loc.T("Not now");

    public static string NotReadyYetWhatsStoppingYou => Loc.T("Not ready yet? What's stopping you?");

    public static string NotYet => Loc.T("Not yet");

    /// <summary>
    /// The middle dot joins both phrases into one literal, so the whole line is looked up as a
    /// single unit rather than as two pieces.
    /// </summary>
    public static string OfflineAnswersStayOnThisPhone => Loc.T("Offline · answers stay on this phone until you submit");

    public static string OfflinePapers => Loc.T("Offline papers");

    public static string OpenPaper => Loc.T("Open paper");

    public static string OptionalLeaveItEmptyIfYoud => Loc.T("Optional - leave it empty if you'd rather not say.");

    public static string OptionalTellUsMore => Loc.T("Optional: tell us more");

    public static string OthersSeeYourFirstNameAnd => Loc.T("Others see your first name and initial with your points. You can leave any time.");

    public static string PRACTISETHISNEXT => Loc.T("PRACTISE THIS NEXT");

    public static string PapersKeptOnThisPhoneFor => Loc.T("Papers kept on this phone for a week, encrypted. Take them without a connection; your answers are sent when you're back online.");

    public static string Password => Loc.T("Password");

    /// <summary>
    /// The two free months are wording only; no price or discount is worked out in S.
    /// </summary>
    public static string PayYearlyAndGet2Months => Loc.T("Pay yearly and get 2 months free.");

    public static string PaymentHistory => Loc.T("Payment history");

    public static string Plan => Loc.T("Plan");

    public static string Plans => Loc.T("Plans");

    public static string PlayTheQuestion => Loc.T("Play the question");

    /// <summary>
    /// Every figure here (20, 10, 3, 2, 30) is plain text; S computes no points, so a scoring
    /// change means rewriting this sentence by hand to match.
    /// </summary>
    public static string PointsComeFromStudyingNotScores => Loc.T("Points come from studying, not scores: 20 for today's drill, 10 for each paper (3 a day) and 2 for each review (30 a day). A new board starts every Monday.");

    public static string Post => Loc.T("Post");

    public static string Posts => Loc.T("Posts");

    /// <summary>
    /// The 90 days is text only, like the other figures in this class.
    /// </summary>
    public static string PracticePapersArentCountedOnlyFull => Loc.T("Practice papers aren't counted - only full mocks at real-exam difficulty from the last 90 days.");

    public static string PractiseSeeAnswersAsYouGo => Loc.T("Practise - see answers as you go");

    public static string PreparingFor => Loc.T("Preparing for");

    public static string PreparingYourPaper => Loc.T("Preparing your paper…");

    public static string PrivacyPolicy => Loc.T("Privacy policy");

    public static string QuestionMap => Loc.T("Question map");

    public static string Ranking => Loc.T("Ranking");

    public static string ReadinessIsntShownForThisExam => Loc.T("Readiness isn't shown for this exam.");

    public static string RehearseTheRealExamBeforeExam => Loc.T("Rehearse the real exam before exam day.");

    public static string ReminderTime => Loc.T("Reminder time");

    public static string Reminders => Loc.T("Reminders");

    public static string Remove => Loc.T("Remove");

    public static string RemoveTheOfflineCopy => Loc.T("Remove the offline copy");

    public static string ReportAProblemWithThisQuestion => Loc.T("Report a problem with this question");

    public static string Results => Loc.T("Results");

    public static string Rules => Loc.T("Rules");

    public static string RunningAndPastCompetitionsRankingsAnd => Loc.T("Running and past competitions, rankings and how points work.");

    public static string STARTHERE => Loc.T("START HERE");

    public static string Save => Loc.T("Save");

    public static string SaveYourResultsAndProgress => Loc.T("Save your results and progress");

    public static string SearchExams => Loc.T("Search exams");

    public static string SearchExamsAndPapers => Loc.T("Search exams and papers");

    public static string SearchPapers => Loc.T("Search papers");

    public static string SearchPosts => Loc.T("Search posts");

    public static string SeeFullResult => Loc.T("See full result");

    public static string SeePlans => Loc.T("See plans");

    public static string SeeTheRanking => Loc.T("See the ranking");

    public static string SendFeedback => Loc.T("Send feedback");

    public static string SendReport => Loc.T("Send report");

    public static string SetOnThisPhoneSkippedOn => Loc.T("Set on this phone. Skipped on days you've already studied.");

    public static string Share => Loc.T("Share");

    public static string ShareInvite => Loc.T("Share invite");

    public static string ShareMyStreak => Loc.T("Share my streak");

    public static string ShareThisResultAsAPicture => Loc.T("Share this result as a picture");

    /// <summary>
    /// ShowMyNameOnTheBoard and ShowMyNameOnTheLeaderboard are distinct literals, not aliases; pick
    /// the one that matches the screen's wording.
    /// </summary>
    public static string ShowMyNameOnTheBoard => Loc.T("Show my name on the board");

    public static string ShowMyNameOnTheLeaderboard => Loc.T("Show my name on the leaderboard");

    public static string SignIn => Loc.T("Sign in");

    public static string SignInOrCreateAnAccount => Loc.T("Sign in or create an account");

    public static string SignInToSeeThePapers => Loc.T("Sign in to see the papers");

    /// <summary>
    /// The 2 suffix marks the longer sentence that starts with the same words as
    /// SignInToSeeThePapers; the literals differ, so each is its own entry.
    /// </summary>
    public static string SignInToSeeThePapers2 => Loc.T("Sign in to see the papers you've finished and what to work on next.");

    public static string SignInToSeeWhatOther => Loc.T("Sign in to see what other Minovo users are doing.");

    public static string SignInToStart => Loc.T("Sign in to start");

    public static string SignInToTakePapersKeep => Loc.T("Sign in to take papers, keep your results and pick up on any device.");

    public static string SignInWithEmail => Loc.T("Sign in with email");

    public static string SignInWithEmailAndPassword => Loc.T("Sign in with email and password");

    public static string SignOut => Loc.T("Sign out");

    public static string SkipJustBrowseExams => Loc.T("Skip, just browse exams");

    /// <summary>
    /// The name speaks of typing an answer while the literal speaks of this computer; the literal
    /// is what is shown, so go by it when reusing this entry.
    /// </summary>
    public static string SpeakingIsntAvailableHereTypeYourAnswer => Loc.T("Speaking isn't available on this computer yet - type what you would say.");

    public static string Start => Loc.T("Start");

    public static string StopRecording => Loc.T("Stop recording");

    public static string StreaksAndGoals => Loc.T("Streaks and goals");

    public static string StudyingWithFriendsKeepsEveryoneGoing => Loc.T("Studying with friends keeps everyone going. Share your code - they enter it after signing up.");
    /// <summary>
    /// Inside S this property shadows the System namespace for simple-name lookup, so any code
    /// added to this class must write global::System to reach types in that namespace.
    /// </summary>
    public static string System => Loc.T("System");

    public static string TakeQualifyingPapersEarnPointsFor => Loc.T("Take qualifying papers, earn points for high scores and climb the ranking.");

    public static string TellingUsHowItWentHelps => Loc.T("Telling us how it went helps us make predictions more accurate for everyone.");

    public static string Terms => Loc.T("Terms");

    public static string TermsOfUse => Loc.T("Terms of use");

    public static string ThanksForTellingUsItHelps => Loc.T("Thanks for telling us. It helps us improve Minovo.");

    public static string ThePlanBuildsItselfFromYour => Loc.T("The plan builds itself from your weekly goal, today's drill, what you got wrong and your mocks - it ticks off as you go.");

    /// <summary>
    /// The check mark is the first character of the literal, so it is looked up with the words
    /// rather than added by callers.
    /// </summary>
    public static string ThisIsYourExam => Loc.T("✓ This is your exam");

    public static string ThisWeek => Loc.T("This week");

    public static string ThisWeeksLeaderboard => Loc.T("This week's leaderboard");

    public static string ThisWeeksPlan => Loc.T("This week's plan");

    public static string Time => Loc.T("Time");

    public static string TimeZone => Loc.T("Time zone");

    public static string TodaysDrill => Loc.T("Today's drill");

    /// <summary>
    /// Top 50 is wording only; how many entries a board actually shows is not decided in this
    /// class.
    /// </summary>
    public static string Top50ShownUsernamesOnlyNo => Loc.T("Top 50 shown. Usernames only - no other details are shared.");

    public static string TryAgain => Loc.T("Try again");

    public static string TypeTheMissingWord => Loc.T("Type the missing word");

    public static string WeeklyGoal => Loc.T("Weekly goal");

    public static string Welcome => Loc.T("Welcome");

    public static string WellShowTheRightPapersFirst => Loc.T("We'll show the right papers first. You can change this any time.");

    public static string WhatAreYouPreparingFor => Loc.T("What are you preparing for?");

    public static string WhatDidIGetWrong => Loc.T("What did I get wrong?");

    public static string WhatDidYouGet => Loc.T("What did you get?");

    public static string WhatToExpect => Loc.T("What to expect");

    public static string WhatWeHeard => Loc.T("What we heard");

    public static string WhatWeHeardYouCanCorrectIt => Loc.T("What we heard - you can correct it");

    public static string WhatsWrongWithThisQuestion => Loc.T("What's wrong with this question?");

    public static string Why => Loc.T("Why");

    public static string WorkOnThese => Loc.T("Work on these");

    public static string WriteYourAnswerHere => Loc.T("Write your answer here");

    public static string WrittenAnswersCanTakeALittle => Loc.T("Written answers can take a little longer.");

    /// <summary>
    /// The apostrophe is the straight ASCII one, as in the other contractions here; a curly
    /// apostrophe would make a different string for Loc.T.
    /// </summary>
    public static string YOUREIN => Loc.T("YOU'RE IN");

    public static string Yearly => Loc.T("Yearly");

    public static string Yes => Loc.T("Yes");

    /// <summary>
    /// The literal ends in a space so a destination can be appended directly; trimming it would run
    /// the two words together.
    /// </summary>
    public static string YoullComeStraightBackTo => Loc.T("You'll come straight back to ");

    public static string YourAccountResultsAndPaymentHistory => Loc.T("Your account, results and payment history are deleted for good. This can't be undone.");

    public static string YourAnswer => Loc.T("Your answer");

    /// <summary>
    /// YourAnswer2 pairs with YourAnswer as Answer2 pairs with Answer: the colon and space belong
    /// to the literal and the value follows it in the caller's text.
    /// </summary>
    public static string YourAnswer2 => Loc.T("Your answer: ");

    public static string YourAnswerIsFinalForThis => Loc.T("Your answer is final for this question.");

    public static string YourAnswers => Loc.T("Your answers");

    public static string YourAnswersSaveAsYouGo => Loc.T("Your answers save as you go, and your results and mistakes stay in your account.");

    public static string YourExam => Loc.T("Your exam");

    public static string YourInviteCode => Loc.T("Your invite code");

    public static string YourPlanShowsHereAsSoonAsItsActive => Loc.T("Your plan shows here as soon as it's active - come back to this window when you've paid.");

    public static string YourRecentMocks => Loc.T("Your recent mocks");

    public static string YourResult => Loc.T("Your result");

    public static string YourResultsLiveInYourAccount => Loc.T("Your results live in your account");

    public static string YourTarget => Loc.T("Your target");

    public static string YourTargetScore => Loc.T("Your target score");

    /// <summary>
    /// Entries run mostly alphabetically by property name, which makes it easier to find an
    /// existing string before adding a near-duplicate.
    /// </summary>
    public static string YoureBrowsingAsAGuest => Loc.T("You're browsing as a guest");
}
