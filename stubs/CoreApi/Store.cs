// Stand-in for the app's Core API server: its state, held in memory and loaded from seed.json.
using System.Text.Json;
using GalneZo.AppCore.Services;
using GalneZo.Domain.Constant;
using GalneZo.Domain.Models.DatabaseModels;
using GalneZo.Domain.Models.DatabaseModels.DrillModels;
using GalneZo.Domain.Models.DatabaseModels.ExamProfileModels;
using GalneZo.Domain.Models.DatabaseModels.FeatureModels;
using GalneZo.Domain.Models.DatabaseModels.OfflineModels;
using GalneZo.Domain.Models.DatabaseModels.PaywallModels;
using GalneZo.Domain.Models.DatabaseModels.PlanFeedbackModels;
using GalneZo.Domain.Models.DatabaseModels.MessageModels;
using GalneZo.Domain.Models.DatabaseModels.ProgressModels;
using GalneZo.Domain.Models.DatabaseModels.QuestionReportModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.CommunityPostServiceModels;

namespace GalneZo.Stubs.CoreApi;

/// <summary>
/// Everything the server knows. Requests run one at a time through <see cref="Gate"/>, so the
/// plain collections need no further locking.
/// </summary>
public sealed class Store
{
    public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web) { PropertyNamingPolicy = null };

    public SemaphoreSlim Gate { get; } = new(1, 1);

    public List<ExamBody> Bodies { get; }
    public Dictionary<long, Paper> Papers { get; }
    public Dictionary<long, (Question Question, Paper Paper)> Questions { get; }
    public Dictionary<long, string> Topics { get; }
    public Dictionary<long, ExamProfileModel> Profiles { get; }
    public List<FeatureSwitch> Features { get; }
    public List<PlanDefinition> Plans { get; }
    public List<Account> Accounts { get; }
    /// <summary>Issued sign-in token → account id. Tokens die with the process.</summary>
    public Dictionary<string, int> Tokens { get; } = new();
    public List<Session> Sessions { get; } = new();
    public List<QuestionReport> Reports { get; } = new();
    private readonly Dictionary<int, List<UserSubscription>> _subscriptions = new();
    private long _nextId = 1;

    private Store(Seed seed)
    {
        Bodies = seed.Bodies;
        foreach (var body in Bodies)
            foreach (var paper in body.Papers) paper.BodyId = body.Id;
        Papers = Bodies.SelectMany(b => b.Papers).ToDictionary(p => p.Id);
        Questions = Papers.Values.SelectMany(p => p.Questions.Select(q => (q, p))).ToDictionary(x => x.q.Id);
        Topics = seed.Topics.ToDictionary(t => t.Id, t => t.Name);
        Profiles = seed.Profiles.ToDictionary(p => p.ExaminationBodyId, p =>
            p.Validate() is { Count: > 0 } problems
                ? throw new InvalidDataException($"Profile of body {p.ExaminationBodyId}: {string.Join(" ", problems)}")
                : ExamProfileModel.From(p.ApplyTo(new ExamProfile())));
        Features = seed.Features;
        Plans = seed.Plans;
        Accounts = seed.Accounts;
        LoadActivity(seed);
        Messages = seed.Messages;
        LatestVersions = seed.LatestVersions;
    }

    public static Store Load(string seedPath)
        => new(JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedPath), Json)
               ?? throw new InvalidDataException("Empty seed: " + seedPath));

    /// <summary>A fresh id for a session, result or report.</summary>
    public long NextId() => _nextId++;

    public Account? Account(int id) => Accounts.FirstOrDefault(a => a.Id == id);

    public ExamBody? Body(long id) => Bodies.FirstOrDefault(b => b.Id == id);

    public ExamProfileModel ProfileFor(long bodyId)
        => Profiles.GetValueOrDefault(bodyId) ?? ExamProfileModel.Default(bodyId);

    /// <summary>Whether a feature switch is on: every switch is, unless the seed turns it off.</summary>
    public bool IsOn(string key) => Features.FirstOrDefault(f => f.Key == key)?.IsOn ?? true;

    public PlanDefinition? Plan(string? name)
        => Plans.FirstOrDefault(p => string.Equals(PlanWording.DisplayName(p.Name), PlanWording.DisplayName(name), StringComparison.OrdinalIgnoreCase));

    // ---- plans: every account is unpaid; only a test's own call grants one ----

    /// <summary>
    /// Gives an account a month of a plan. For tests only: no route, seed entry or setting
    /// reaches it.
    /// </summary>
    public void GrantPlan(int userId, string planName)
    {
        var plan = Plan(planName) ?? throw new ArgumentException("No such plan: " + planName, nameof(planName));
        Gate.Wait();
        try
        {
            var now = DateTime.UtcNow;
            SubscriptionsOf(userId).Add(new UserSubscription
            {
                Id = NextId(), DateCreated = now, CreatedById = userId, SubscriptionsId = plan.Id,
                SubscriptionDate = now, ExpiryDate = now.AddMonths(1), PaymentPlatform = "Test", isPaid = true, isActive = true
            });
        }
        finally { Gate.Release(); }
    }

    public List<UserSubscription> SubscriptionsOf(int userId)
        => _subscriptions.TryGetValue(userId, out var list) ? list : _subscriptions[userId] = new();

    /// <summary>The plan the account is on now, or null when it is on Free.</summary>
    public string? PlanOf(Account account)
    {
        var now = DateTime.UtcNow;
        var current = SubscriptionsOf(account.Id).Where(s => s.isActive && s.isPaid && s.ExpiryDate > now)
            .OrderByDescending(s => s.SubscriptionDate).FirstOrDefault();
        return current is null ? null : PlanWording.DisplayName(Plans.FirstOrDefault(p => p.Id == current.SubscriptionsId)?.Name);
    }

    /// <summary>Whether the account's plan opens the paper's tier (free tiers are open to all).</summary>
    public bool CanSit(Account account, Paper paper)
        => PlanService.Covers(PlanOf(account), PlanService.RequiredPlan(paper.TierId));

    // ---- community, competitions, offline copies, delete codes and billing analytics ----

    public List<ComunityPostResponseResponseModel> Posts { get; private set; } = new();
    public List<CommunityLink> Links { get; private set; } = new();
    public List<CompetitionRow> Competitions { get; private set; } = new();
    public List<OfflineDownload> Downloads { get; } = new();
    public List<PurchaseSource> Purchases { get; } = new();
    public List<PlanFeedback> Feedback { get; } = new();
    /// <summary>The account's pending delete-account code and when it stops working.</summary>
    public Dictionary<int, (string Code, DateTime ExpiresUtc)> DeleteCodes { get; } = new();
    /// <summary>The folder the mail stand-in writes to.</summary>
    public string MailFolder { get; set; } = string.Empty;
    /// <summary>The server's own address, for the links to its media.</summary>
    public string BaseUrl { get; set; } = string.Empty;

    /// <summary>The seed's competitions dated from today, and its sittings marked and dated DaysAgo before now.</summary>
    private void LoadActivity(Seed seed)
    {
        Posts = seed.Posts;
        Links = seed.Links;
        Competitions = seed.Competitions;
        var now = DateTime.UtcNow;
        foreach (var c in Competitions)
            (c.StartDate, c.EndDate) = (now.Date.AddDays(c.StartDay), now.Date.AddDays(c.EndDay));
        foreach (var sat in seed.Sittings)
        {
            var when = now.AddDays(-sat.DaysAgo);
            var session = new Session { Id = NextId(), UserId = sat.UserId, ExaminationId = sat.ExaminationId, StartedUtc = when, EndedUtc = when };
            foreach (var (questionId, answer) in sat.Answers) session.Answers[questionId] = new GivenAnswer(answer, null, when);
            session.Result = Marking.Result(this, Papers[sat.ExaminationId], session, NextId());
            session.Result.DateCreated = session.Result.LastUpdatedOn = when;
            Sessions.Add(session);
        }
    }

    // ---- study: progress, drills, the review deck, study plans and messages ----

    public Dictionary<int, LearnerProgress> Progress { get; } = new();
    public List<StudyDay> StudyDays { get; } = new();
    public List<DrillDay> Drills { get; } = new();
    public List<ReviewCard> ReviewCards { get; } = new();
    public List<PlanState> PlanStates { get; } = new();
    public List<AppMessage> Messages { get; }
    /// <summary>The newest app version per platform, for the update notice.</summary>
    public Dictionary<string, string> LatestVersions { get; }
    public List<AppMessageDismissal> Dismissals { get; } = new();

    public LearnerProgress ProgressOf(int userId)
        => Progress.TryGetValue(userId, out var progress)
            ? progress
            : Progress[userId] = new LearnerProgress { Id = NextId(), DateCreated = DateTime.UtcNow, CreatedById = userId, UserId = userId };
}
