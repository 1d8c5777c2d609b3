namespace GalneZo.Domain.Models.DatabaseModels.ReferralModels;

public class ReferralModel
{
    public string Code { get; set; } = string.Empty;
    public int Joined { get; set; }
    public int Active { get; set; }
    public bool CanClaim { get; set; }
    public string? InvitedBy { get; set; }
    public bool RewardsOn { get; set; }
    public int Rewards { get; set; }
}

public class ReferralClaimRequestModel
{
    public string Code { get; set; } = string.Empty;
}
