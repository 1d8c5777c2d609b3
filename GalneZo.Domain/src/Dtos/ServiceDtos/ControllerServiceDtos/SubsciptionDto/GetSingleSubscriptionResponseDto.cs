/*
 * Response for fetching one subscription, carrying a UserSubscription model.
 */
using GalneZo.Domain.Models.DatabaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto
{
    public class GetSingleSubscriptionResponseDto : BaseResponseDto<UserSubscription>
    {
    }
}
