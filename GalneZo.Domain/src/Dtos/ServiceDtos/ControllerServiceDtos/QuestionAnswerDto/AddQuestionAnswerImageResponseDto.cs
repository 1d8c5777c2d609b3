/*
 * Response for a question-answer image upload. It carries a QuestionAnswerImageUploadResponse
 * instead of the BoolPayload the other add responses use.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.QuestionAnswerControllerServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.QuestionAnswerDto
{
    public class AddQuestionAnswerImageResponseDto:BaseResponseDto<QuestionAnswerImageUploadResponse>
    {
    }
}
