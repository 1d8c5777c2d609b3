/*
 * Response for listing question answers, carrying a List of QuestionAnswer database models.
 */
using GalneZo.Domain.Models.DatabaseModels;
using System.Collections.Generic;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.QuestionAnswerDto
{
    public class GetAllQuestionAnswerResponseDto : BaseResponseDto<List<QuestionAnswer>>
    {
    }
}
