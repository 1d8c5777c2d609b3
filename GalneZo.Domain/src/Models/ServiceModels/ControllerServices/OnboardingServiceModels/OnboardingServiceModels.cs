namespace GalneZo.Domain.Models.ServiceModels.ControllerServices.OnboardingServiceModels;

/// <summary>The exam body the learner prepares for; null when none is chosen.</summary>
public class PreparingForModel
{
    public long? ExaminationBodyId { get; set; }
}

public class SetPreparingForRequestModel
{
    public long? ExaminationBodyId { get; set; }
}
