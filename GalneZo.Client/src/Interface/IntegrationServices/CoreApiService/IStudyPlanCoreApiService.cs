/*
 * Declares reading a study plan by examination body id, plus SetTarget and ReportOutcome taking
 * request models. All three return a StudyPlanModel in BaseResponseDto.
 */
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.DatabaseModels.StudyPlanModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService
{
    public interface IStudyPlanCoreApiService
    {
        Task<BaseResponseDto<StudyPlanModel>> Get(long examinationBodyId);
        Task<BaseResponseDto<StudyPlanModel>> SetTarget(StudyTargetRequestModel input);
        Task<BaseResponseDto<StudyPlanModel>> ReportOutcome(ExamOutcomeRequestModel input);
    }
}
