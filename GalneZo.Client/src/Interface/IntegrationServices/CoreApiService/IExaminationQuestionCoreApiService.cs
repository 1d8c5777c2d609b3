/*
 * Declares create, read, update and delete calls for examination questions, along with a call that
 * adds a question together with its answers.
 */
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationQuestionDtos;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationQuestionServiceModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;

public interface IExaminationQuestionCoreApiService
{
    Task<GetAllExmanitnationQuestionResponseDto> GetAll();
    Task<GetSingleExmanitnationQuestionResponseDto> Get(IDPayload input);
    Task<DeleteExmanitnationQuestionResponseDto> Delete(IDPayload input);
    Task<AddExmanitnationQuestionResponseDto> Add(ExaminationQuestionAPIRequestModel input);
    /// <summary>
    /// Update uses its own request model, which is separate from the one used by Add.
    /// </summary>
    Task<UpdateExmanitnationQuestionResponseDto> Update(ExaminationQuestionAPIRequestUpdateModel input);
    /// <summary>
    /// Creates a question and several answers in one call, using a request model distinct from the
    /// one Add takes.
    /// </summary>
    Task<AddExmanitnationQuestionWithAnswerResponseDto> AddWithAnswers(ExaminationQuestionWithMultipleAnswersAPIRequestModel input);
}
