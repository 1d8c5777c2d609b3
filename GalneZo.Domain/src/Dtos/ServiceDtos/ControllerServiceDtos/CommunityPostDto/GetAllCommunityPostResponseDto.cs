/*
 * Response whose payload is a list of ComunityPostResponseResponseModel items; it declares no
 * further members.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.CommunityPostServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.CommunityPostDto;

public class GetAllCommunityPostResponseDto: BaseResponseDto<List<ComunityPostResponseResponseModel>>
{
    
}
