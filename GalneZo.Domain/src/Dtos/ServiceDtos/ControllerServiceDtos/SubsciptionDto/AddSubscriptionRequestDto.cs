/*
 * Request for adding a user subscription, typed with AddUserSubscriptionModel.
 */
using System.Text.Json;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto
{
    public class AddSubscriptionRequestDto : BaseRequestDto<AddUserSubscriptionModel>
    {
    }
}
