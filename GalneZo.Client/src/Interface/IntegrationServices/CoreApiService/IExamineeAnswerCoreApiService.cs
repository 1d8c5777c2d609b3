/*
 * Declares create, read, update and delete calls for examinee answers, along with a call that adds
 * several answers at once.
 */
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExamineeAnswerDtos;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExamineeAnswerControllerServiceModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;

public interface IExamineeAnswerCoreApiService
{
    Task<GetAllExamineeAnswerResponseDto> GetAll();
    Task<GetSingleExamineeAnswerResponseDto> Get(IDPayload input);
    Task<DeleteExamineeAnswerResponseDto> Delete(IDPayload input);
    Task<AddExamineeAnswerReponseDto> Add(ExamineeAnswerApiRequestModel input);
    Task<UpdateExamineeAnswerResponseDto> Update(ExamineeAnswerApiUpdateRequestModel input);
    /// <summary>
    /// Sends several answers in one request, using the same multiple-answer model that the
    /// examination engine's SubmitMultipleAnswer takes.
    /// </summary>
    Task<AddMultipleExamineeAnswerResponseDto> AddMany(ExamineeAnswerApiMultipleRequestModel input);
}
