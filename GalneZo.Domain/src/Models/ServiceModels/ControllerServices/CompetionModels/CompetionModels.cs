namespace GalneZo.Domain.Models.ServiceModels.ControllerServices.CompetionModels;

public class RegisterForACompetitionRequestModel
{
    public int CompetitionId { get; set; }
    public long UserId { get; set; }
}

public class CompetitionRankingRequestModel
{
    public int CompetitionId { get; set; }
}

/// <summary>
/// One row of a competition ranking. Points is a decimal, so fractional scores are kept exactly.
/// </summary>
public class CompetitionRankingResponseModel
{
    public string UserName { get; set; } = string.Empty;
    public decimal Points { get; set; }
}
