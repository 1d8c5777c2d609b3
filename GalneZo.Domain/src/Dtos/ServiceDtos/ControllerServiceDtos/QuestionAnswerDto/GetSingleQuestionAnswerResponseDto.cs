/*
 * Response for fetching one question answer, carrying a QuestionAnswer database model.
 */
using GalneZo.Domain.Models.DatabaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.QuestionAnswerDto
{
    public class GetSingleQuestionAnswerResponseDto : BaseResponseDto<QuestionAnswer>
    {
    }
}
