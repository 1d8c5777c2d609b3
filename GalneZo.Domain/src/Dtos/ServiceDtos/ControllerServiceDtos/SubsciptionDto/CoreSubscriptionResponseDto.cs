/*
 * Response carrying a List of CoreSubscriptionResponseModel items, unlike the other subscription
 * list responses, which carry UserSubscription database models.
 */
using GalneZo.Domain.Models.DatabaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.SubscriptionModels;
using System.Collections.Generic;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto
{
    public class CoreSubscriptionResponseDto:BaseResponseDto<List<CoreSubscriptionResponseModel>>
    {
    }
}
