/*
 * Request for updating a question type, sharing QuestionTypeControllerRequestModel with the add
 * request.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.QuestionTypeControllerService;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.QuestionTypeDtos
{
    public class UpdateQuestionTypeRequestDto : BaseRequestDto<QuestionTypeControllerRequestModel>
    {
    }
   
}
