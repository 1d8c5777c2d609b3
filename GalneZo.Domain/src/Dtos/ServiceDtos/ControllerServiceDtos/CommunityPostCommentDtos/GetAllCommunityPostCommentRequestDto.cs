/*
 * Request with a plain string payload; it declares no further members.
 */
namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.CommunityPostCommentDtos;

public class GetAllCommunityPostCommentRequestDto: BaseRequestDto<string>
{

}
