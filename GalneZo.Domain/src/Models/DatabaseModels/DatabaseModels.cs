namespace GalneZo.Domain.Models.DatabaseModels;

public class CommunityLink : BaseDatabaseClass
{
    public string? Name { get; set; }
    public string? Description { get; set; }
    public string? ImageUrl { get; set; }
    public string? RedirectUrl { get; set; }
}

/// <summary>Competitions are keyed by an int id.</summary>
public class Competition
{
    public int Id { get; set; }
    public string? Name { get; set; }
    public string Description { get; set; } = string.Empty;
    public string TermsAndCondition { get; set; } = string.Empty;
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public bool isActive { get; set; }
    public bool IsRegistered { get; set; }
    public int? PassingPoint { get; set; }
}

public class CompetitionSerie : BaseDatabaseClass { }

public class Currency : BaseDatabaseClass { }

public class ExaminationQuestion : BaseDatabaseClass { }

public class ExaminationSession : BaseDatabaseClass { }

public class ExaminationTeir : BaseDatabaseClass
{
    public string Name { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public long CurrencyId { get; set; }
    public decimal Price { get; set; }
}

public class ExamineeAnswer : BaseDatabaseClass { }

public class ExamineeResult : BaseDatabaseClass
{
    public long? ExaminationBodyId { get; set; }
    public string ExaminationName { get; set; } = string.Empty;
    public bool IsPractice { get; set; }
    public int Percentage { get; set; }
    public string ResultContent { get; set; } = string.Empty;
}

public class HomePageSlider : BaseDatabaseClass { }

public class QuestionAnswer : BaseDatabaseClass { }

public class UserSubscription : BaseDatabaseClass
{
    public int SubscriptionsId { get; set; }
    public DateTime SubscriptionDate { get; set; }
    public DateTime ExpiryDate { get; set; }
    public string? PaymentPlatform { get; set; }
    public bool isPaid { get; set; }
    public bool isActive { get; set; }
}
