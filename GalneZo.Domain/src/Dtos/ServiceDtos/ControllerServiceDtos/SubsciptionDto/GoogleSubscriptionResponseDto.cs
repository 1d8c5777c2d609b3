/*
 * Response for a Google subscription message, carrying a BoolPayload.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto
{
    public class GoogleSubscriptionResponseDto : BaseResponseDto<BoolPayload>
    {
    }
}
