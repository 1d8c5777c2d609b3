/*
 * Request for listing user subscriptions, typed with IDPayload.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto
{
    public class GetAllUserSubscriptionRequestDto : BaseRequestDto<IDPayload>
    {
    }
}
