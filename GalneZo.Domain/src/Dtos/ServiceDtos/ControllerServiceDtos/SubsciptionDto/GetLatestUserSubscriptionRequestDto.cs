/*
 * Request for a user's latest subscription, closing BaseRequestDto over IDPayload.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto
{
    public class GetLatestUserSubscriptionRequestDto : BaseRequestDto<IDPayload>
    {
    }
}
