/*
 * Request envelope whose payload is an UpdateCommunityPostRequestModel; it declares no further
 * members.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.CommunityPostServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.CommunityPostDto;

public class UpdateCommunityPostRequestDto: BaseRequestDto<UpdateCommunityPostRequestModel>
{
    
}
