/*
 * Request for deleting a question answer, closing BaseRequestDto over IDPayload.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.QuestionAnswerDto
{
    public class DeleteQuestionAnswerRequestDto : BaseRequestDto<IDPayload>
    {
    }
}
