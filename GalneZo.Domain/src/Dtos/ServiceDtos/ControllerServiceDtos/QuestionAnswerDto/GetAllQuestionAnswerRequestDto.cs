/*
 * Request for listing question answers, closing BaseRequestDto over a string.
 */
namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.QuestionAnswerDto
{
    public class GetAllQuestionAnswerRequestDto : BaseRequestDto<string>
    {
    }
}
