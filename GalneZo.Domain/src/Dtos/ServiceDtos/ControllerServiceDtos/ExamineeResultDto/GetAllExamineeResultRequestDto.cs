/*
 * Request for listing examinee results, closing BaseRequestDto over a plain string.
 */
namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExamineeResultDto
{
    public class GetAllExamineeResultRequestDto : BaseRequestDto<string>
    {
    }
}
