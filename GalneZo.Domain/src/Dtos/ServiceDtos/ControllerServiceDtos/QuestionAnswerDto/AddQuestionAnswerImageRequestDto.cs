/*
 * Request for uploading a question-answer image, closing BaseRequestDto over
 * QuestionAnswerImageUploadRequest.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.QuestionAnswerControllerServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.QuestionAnswerDto
{
    public class AddQuestionAnswerImageRequestDto : BaseRequestDto<QuestionAnswerImageUploadRequest>
    {
    }
}
