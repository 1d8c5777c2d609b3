/*
 * Request envelope whose payload is an UpdateCommunityPostCommentRequestModel; it declares no
 * further members beyond its base.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.CommunityPostCommentServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.CommunityPostCommentDtos;

public class UpdateCommunityPostCommentRequestDto: BaseRequestDto<UpdateCommunityPostCommentRequestModel>
{
    
}
