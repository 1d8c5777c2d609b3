// Stand-in for the app's Core API server: the rows it keeps in memory, as seed.json spells them.
using System.Text.Json;
using GalneZo.AppCore.Exam;
using GalneZo.Domain.Models.DatabaseModels;
using GalneZo.Domain.Models.DatabaseModels.ExamProfileModels;
using GalneZo.Domain.Models.DatabaseModels.FeatureModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.CommunityPostServiceModels;
using GalneZo.Domain.Models.DatabaseModels.MessageModels;

namespace GalneZo.Stubs.CoreApi;

/// <summary>The whole of seed.json.</summary>
public sealed class Seed
{
    public List<ExamBody> Bodies { get; set; } = new();
    public List<Topic> Topics { get; set; } = new();
    public List<ExamProfileModel> Profiles { get; set; } = new();
    public List<FeatureSwitch> Features { get; set; } = new();
    public List<PlanDefinition> Plans { get; set; } = new();
    public List<Account> Accounts { get; set; } = new();
    public List<SeedSitting> Sittings { get; set; } = new();
    public List<ComunityPostResponseResponseModel> Posts { get; set; } = new();
    public List<CommunityLink> Links { get; set; } = new();
    public List<CompetitionRow> Competitions { get; set; } = new();
    public List<AppMessage> Messages { get; set; } = new();
    public Dictionary<string, string> LatestVersions { get; set; } = new();
}

public sealed class Account
{
    /// <summary>An int, because the app parses user ids with int.TryParse in places.</summary>
    public int Id { get; set; }
    public string Email { get; set; } = string.Empty;
    public string UserName { get; set; } = string.Empty;
    public string FirstName { get; set; } = string.Empty;
    public string LastName { get; set; } = string.Empty;
    public string PhoneNumber { get; set; } = string.Empty;
    /// <summary>Null for an account that signs in through B2C only.</summary>
    public string? Password { get; set; }
    public bool EmailConfirmed { get; set; }
    public DateTime JoinedOn { get; set; }
    public DateTime? LastOnlineOn { get; set; }
    public long? PreparingFor { get; set; }
    /// <summary>The bodies whose weekly leaderboard the account joined.</summary>
    public List<long> Leaderboards { get; set; } = new();
    /// <summary>Whose invite code the account claimed, and when.</summary>
    public int? ReferredBy { get; set; }
    public DateTime? ReferredOn { get; set; }
}

public sealed class ExamBody
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public string ImageUrl { get; set; } = string.Empty;
    public List<Paper> Papers { get; set; } = new();
}

public sealed class Paper
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
    /// <summary>One of ExaminationTeirConstant's tiers; PlanWording names the plan it needs.</summary>
    public long TierId { get; set; }
    public int Minutes { get; set; }
    /// <summary>RecommendationRules' scope: General, Focused, TopicDrill, FullMock or Diagnostic.</summary>
    public string Scope { get; set; } = "General";
    /// <summary>In paper order, ids rising: the app orders questions by id.</summary>
    public List<Question> Questions { get; set; } = new();
    public long BodyId { get; set; }
    /// <summary>The questions that take an answer: every kind but information text.</summary>
    public IEnumerable<Question> Answerable => Questions.Where(q => QuestionKinds.For(q.TypeId) != AnswerKind.Info);
}

public sealed class Question
{
    public long Id { get; set; }
    /// <summary>A QuestionTypeConstant value; QuestionKinds.For gives its answer kind.</summary>
    public long TypeId { get; set; }
    public string Text { get; set; } = string.Empty;
    public long? TopicId { get; set; }
    public string? Image { get; set; }
    public string? Audio { get; set; }
    public string? Video { get; set; }
    /// <summary>The structured item (matching prompts, ordering items, regions...), sent as a JSON string.</summary>
    public JsonElement? Data { get; set; }
    public List<string> Options { get; set; } = new();
    /// <summary>The answer key in the form the app sends answers; empty when a teacher marks it.</summary>
    public string Key { get; set; } = string.Empty;
    public string Explanation { get; set; } = string.Empty;
}

public sealed class Topic
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
}

/// <summary>A plan of the catalogue; ids follow the Domain's Subscriptions constants.</summary>
public sealed class PlanDefinition
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public decimal MonthlyPrice { get; set; }
}

/// <summary>One sitting of a paper by one account.</summary>
public sealed class Session
{
    public long Id { get; set; }
    public int UserId { get; set; }
    public long ExaminationId { get; set; }
    public DateTime StartedUtc { get; set; }
    public DateTime? EndedUtc { get; set; }
    /// <summary>Starting a sitting doesn't say; a practice check does.</summary>
    public bool IsPractice { get; set; }
    public Dictionary<long, GivenAnswer> Answers { get; } = new();
    public ExamineeResult? Result { get; set; }
    public string? ScoreLabel { get; set; }
}

public sealed record GivenAnswer(string Text, string? ImageBase64, DateTime TimeAnswered);

/// <summary>A finished sitting in the seed, marked at start; DaysAgo keeps it in the same week or competition at any run.</summary>
public sealed class SeedSitting
{
    public int UserId { get; set; }
    public long ExaminationId { get; set; }
    public double DaysAgo { get; set; }
    public Dictionary<long, string> Answers { get; set; } = new();
}

/// <summary>A competition: its dates are days from the server's start, so one is always upcoming, running and ended.</summary>
public sealed class CompetitionRow
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public string TermsAndCondition { get; set; } = string.Empty;
    public int StartDay { get; set; }
    public int EndDay { get; set; }
    /// <summary>The least percentage that counts; null when every score counts.</summary>
    public int? PassingPoint { get; set; }
    /// <summary>The papers whose sittings count, each once at its best score.</summary>
    public List<long> Papers { get; set; } = new();
    public List<int> Registered { get; set; } = new();
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
}
