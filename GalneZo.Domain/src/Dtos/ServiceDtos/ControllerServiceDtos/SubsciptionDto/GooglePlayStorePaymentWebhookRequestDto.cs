/*
 * Request for a Google Play Store payment webhook, closing BaseRequestDto over
 * GooglePlayStorePaymentWebhookRequestModel.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.SubscriptionModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto
{
    public class GooglePlayStorePaymentWebhookRequestDto : BaseRequestDto<GooglePlayStorePaymentWebhookRequestModel>
    {
    }
}
