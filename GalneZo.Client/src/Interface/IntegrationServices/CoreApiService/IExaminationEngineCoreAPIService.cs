/*
 * Declares the calls that drive an examination. These check eligibility, create and end a session,
 * fetch questions singly or in batches, submit answers singly or in batches, grade a practice
 * answer and read a session's result status.
 */
using GalneZo.Domain.Dtos.ServiceDtos;
using  GalneZo.Domain.Dtos.ServiceDtos.ProcessService.ExaminationEngine;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.DatabaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExamineeAnswerControllerServiceModels;
using GalneZo.Domain.Models.ServiceModels.ProcessServices.ExaminationEngine;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;

public interface IExaminationEngineCoreAPIService
{
    Task<CheckEligibilityResponseDto> CheckExaminationEligibility(IDPayload input);
    /// <summary>
    /// examinationId defaults to null, so callers may create a session without naming an
    /// examination.
    /// </summary>
    Task<CreateSessionResponseDto> CreateSession(long? examinationId = null);
    Task<EndSessionResponseDto> EndSession(IDPayload input);
    Task<GetMultipleQuestionsResponseDto> GetMulipleQuestion(IDPayload input);
    Task<GetSingleQuestionResponseDto> GetSingleQuestion(SingleExaminationApiRequestModel input);
    /// <summary>
    /// Takes the same multiple-answer model as the examinee-answer service's AddMany.
    /// </summary>
    Task<SubmitMultipleAnswerResponseDto> SubmitMultipleAnswer(ExamineeAnswerApiMultipleRequestModel input);
    Task<SubmitSingleAnswerResponseDto> SubmitSingleAnswer(ExamineeAnswerApiRequestModel input);

    // Practice mode: grade an answer — see PracticeCheckModel.
    Task<BaseResponseDto<PracticeCheckModel>?> CheckPracticeAnswer(ExamineeAnswerApiRequestModel input);

    Task<GetSessionResultStatusResponseDto> GetSessionResultStatus(IDPayload input);
}
