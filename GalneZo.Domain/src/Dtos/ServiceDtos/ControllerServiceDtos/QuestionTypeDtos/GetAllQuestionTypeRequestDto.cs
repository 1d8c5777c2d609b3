/*
 * Request for listing question types, closing BaseRequestDto over a string.
 */
namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.QuestionTypeDtos
{
    public class GetAllQuestionTypeRequestDto : BaseRequestDto<string>
    {
    }
}
