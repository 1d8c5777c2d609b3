/*
 * Request for deleting a question type, closing BaseRequestDto over IDPayload.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.QuestionTypeDtos
{
    public class DeleteQuestionTypeRequestDto : BaseRequestDto<IDPayload>
    {
    }
}
