/*
 * Response carrying a BoolPayload; it adds nothing to its base type.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.CommunityPostDto;

public class UpdateCommunityPostResponseDto: BaseResponseDto<BoolPayload>
{
    
}
