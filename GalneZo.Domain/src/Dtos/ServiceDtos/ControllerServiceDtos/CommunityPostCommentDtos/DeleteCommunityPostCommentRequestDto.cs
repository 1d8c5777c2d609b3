/*
 * Request whose payload is an IDPayload; it declares no further members.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.CommunityPostCommentDtos;

public class DeleteCommunityPostCommentRequestDto: BaseRequestDto<IDPayload>
{
    
}
