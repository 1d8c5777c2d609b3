/*
 * Declares listing all question types, getting or deleting one by IDPayload, and adding or
 * updating. Add and Update take the same QuestionTypeControllerRequestModel, so the method called,
 * not the request type, tells creating from editing.
 */
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.QuestionTypeDtos;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.QuestionTypeControllerService;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService
{
    public interface IQuestionTypeCoreApiService
    {
        Task<GetAllQuestionTypeResponseDto> GetAll();
        Task<GetSingleQuestionTypeResponseDto> Get(IDPayload input);
        Task<DeleteQuestionTypeResponseDto> Delete(IDPayload input);
        Task<AddQuestionTypeResponseDto> Add(QuestionTypeControllerRequestModel input);
        Task<UpdateQuestionTypeResponseDto> Update(QuestionTypeControllerRequestModel input);

    }
}
