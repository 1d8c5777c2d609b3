/*
 * Response for listing all subscriptions, carrying a List of UserSubscription database models.
 */
using GalneZo.Domain.Models.DatabaseModels;
using System.Collections.Generic;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto
{
    public class GetAllSubscriptionResponseDto : BaseResponseDto<List<UserSubscription>>
    {
    }
}
