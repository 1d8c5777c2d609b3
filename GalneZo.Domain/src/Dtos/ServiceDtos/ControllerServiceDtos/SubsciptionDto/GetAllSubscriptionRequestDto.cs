/*
 * Request for listing subscriptions, closing BaseRequestDto over a string.
 */
namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto
{
    public class GetAllSubscriptionRequestDto : BaseRequestDto<string>
    {
    }
}
