/*
 * Response for deleting a question answer: BaseResponseDto closed over BoolPayload, with no
 * members added.
 */
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.DatabaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.QuestionAnswerDto
{
    public class DeleteQuestionAnswerResponseDto:BaseResponseDto<BoolPayload>
    {
    }
   
}
