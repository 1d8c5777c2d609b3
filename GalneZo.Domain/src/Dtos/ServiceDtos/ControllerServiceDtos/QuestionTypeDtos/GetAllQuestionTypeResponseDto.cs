/*
 * Response for listing question types, carrying an IEnumerable of
 * QuestionTypeControllerResponseModel rather than database models.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.QuestionTypeControllerService;
using System.Collections.Generic;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.QuestionTypeDtos
{
    public class GetAllQuestionTypeResponseDto : BaseResponseDto<IEnumerable<QuestionTypeControllerResponseModel>>
    {
    }
}
