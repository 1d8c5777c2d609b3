/*
 * Response for fetching one question type, carrying the same QuestionTypeControllerResponseModel
 * that the list response uses.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.QuestionTypeControllerService;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.QuestionTypeDtos
{
    public class GetSingleQuestionTypeResponseDto : BaseResponseDto<QuestionTypeControllerResponseModel>
    {
    }
}
