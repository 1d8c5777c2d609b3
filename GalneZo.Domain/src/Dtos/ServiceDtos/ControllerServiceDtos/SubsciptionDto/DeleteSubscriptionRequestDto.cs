/*
 * Request for deleting a subscription, closing BaseRequestDto over IDPayload.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto
{
    public class DeleteSubscriptionRequestDto : BaseRequestDto<IDPayload>
    {
    }
}
