/*
 * Response whose payload is a list of CommunityPostCommentResponseModel items; it declares no
 * further members of its own.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.CommunityPostCommentServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.CommunityPostCommentDtos;

public class GetAllCommunityPostCommentResponeDto: BaseResponseDto<List<CommunityPostCommentResponseModel>>
{
    
}
