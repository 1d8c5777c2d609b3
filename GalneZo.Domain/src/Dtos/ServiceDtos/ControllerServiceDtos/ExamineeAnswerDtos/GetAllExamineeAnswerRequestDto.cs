/*
 * Request with a plain string payload; it declares no further members.
 */
namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExamineeAnswerDtos;

public class GetAllExamineeAnswerRequestDto: BaseRequestDto<string>
{
    
}
