/*
 * Request for fetching one question answer, closing BaseRequestDto over IDPayload.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.QuestionAnswerDto
{
    public class GetSingleQuestionAnswerRequestDto : BaseRequestDto<IDPayload>
    {
    }
}
