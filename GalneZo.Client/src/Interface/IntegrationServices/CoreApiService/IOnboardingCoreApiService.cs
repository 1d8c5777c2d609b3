using GalneZo.Domain.Models.ServiceModels.ControllerServices.OnboardingServiceModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService
{
    /// <summary>
    /// Client contract for onboarding state: the exam being prepared for, and plan feedback.
    /// Results are not wrapped in BaseResponseDto.
    /// </summary>
    public interface IOnboardingCoreApiService
    {
        /// <summary>Returns the exam the user is preparing for.</summary>
        Task<PreparingForModel> GetPreparingFor();

        /// <summary>Sets (or clears, with null) the exam the user is preparing for. Returns the saved state.</summary>
        Task<PreparingForModel> SetPreparingFor(long? examinationBodyId);

        /// <summary>Saves the reason given as plan feedback.</summary>
        Task<bool> SavePlanFeedback(string reason);
    }
}
