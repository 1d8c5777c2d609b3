/*
 * Request with a plain string payload; it adds nothing to its base.
 */
namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.CommunityPostDto;

public class GetAllCommunityPostRequestDto: BaseRequestDto<string>
{

}
