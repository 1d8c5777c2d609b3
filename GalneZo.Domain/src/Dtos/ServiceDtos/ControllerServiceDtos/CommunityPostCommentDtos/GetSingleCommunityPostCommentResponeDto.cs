/*
 * Response whose payload is a single CommunityPostCommentResponseModel; it declares no further
 * members beyond its base type.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.CommunityPostCommentServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.CommunityPostCommentDtos;

public class GetSingleCommunityPostCommentResponeDto: BaseResponseDto<CommunityPostCommentResponseModel>
{
    
}
