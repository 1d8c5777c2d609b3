/*
 * Response for the latest user subscription, carrying one UserSubscription.
 */
using GalneZo.Domain.Models.DatabaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto
{
    public class GetLatestUserSubscriptionResponseDto : BaseResponseDto<UserSubscription>
    {
    }
}
