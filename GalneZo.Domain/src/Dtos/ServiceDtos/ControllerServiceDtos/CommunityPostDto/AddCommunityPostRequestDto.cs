/*
 * Request envelope whose payload is an AddCommunityPostRequestModel; it declares no further
 * members.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.CommunityPostServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.CommunityPostDto;

public class AddCommunityPostRequestDto: BaseRequestDto<AddCommunityPostRequestModel>
{
    
}
