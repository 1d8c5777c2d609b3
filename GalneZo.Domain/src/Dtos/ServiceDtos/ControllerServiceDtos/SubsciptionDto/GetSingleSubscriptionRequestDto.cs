/*
 * Request for fetching one subscription, closing BaseRequestDto over IDPayload.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto
{
    public class GetSingleSubscriptionRequestDto : BaseRequestDto<IDPayload>
    {
    }
}
