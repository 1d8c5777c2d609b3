/*
 * Response whose payload is one ComunityPostResponseResponseModel; it declares no further members
 * beyond its base.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.CommunityPostServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.CommunityPostDto;

public class GetSingleCommunityPostResponseDto: BaseResponseDto<ComunityPostResponseResponseModel>
{
    
}
