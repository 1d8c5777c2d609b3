/*
 * Response for listing user subscriptions, carrying a List of UserSubscription models.
 */
using GalneZo.Domain.Models.DatabaseModels;
using System.Collections.Generic;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto
{
    public class GetAllUserSubscriptionResponseDto : BaseResponseDto<List<UserSubscription>>
    {
    }
}
