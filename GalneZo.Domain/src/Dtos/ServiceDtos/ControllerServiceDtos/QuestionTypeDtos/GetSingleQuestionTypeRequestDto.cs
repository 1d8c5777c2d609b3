/*
 * Request for fetching one question type, closing BaseRequestDto over IDPayload.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.QuestionTypeDtos
{
    public class GetSingleQuestionTypeRequestDto : BaseRequestDto<IDPayload>
    {
    }
}
