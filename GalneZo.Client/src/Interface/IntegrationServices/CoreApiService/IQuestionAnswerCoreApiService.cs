/*
 * Declares asynchronous calls for question answers: list all, get or delete one by IDPayload, and
 * add or update. Add and Update take a whole QuestionAnswer database model, and each call has its
 * own response DTO.
 */
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.QuestionAnswerDto;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.DatabaseModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService
{
    public interface IQuestionAnswerCoreApiService
    {
        Task<GetAllQuestionAnswerResponseDto> GetAll();
        Task<GetSingleQuestionAnswerResponseDto> Get(IDPayload input);
        Task<DeleteQuestionAnswerResponseDto> Delete(IDPayload input);
        Task<AddQuestionAnswerResponseDto> Add(QuestionAnswer input);
        Task<UpdateQuestionAnswerResponsetDto> Update(QuestionAnswer input);

    }
}
