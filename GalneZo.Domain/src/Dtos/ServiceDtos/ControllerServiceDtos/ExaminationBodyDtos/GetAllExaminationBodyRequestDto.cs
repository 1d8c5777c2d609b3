/*
 * Request with a plain string payload; it declares no further members.
 */
namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationBodyDtos;

public class GetAllExaminationBodyRequestDto: BaseRequestDto<string>
{

}
