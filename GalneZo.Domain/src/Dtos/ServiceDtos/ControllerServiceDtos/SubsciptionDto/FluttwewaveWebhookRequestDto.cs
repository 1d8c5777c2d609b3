/*
 * Request for a Flutterwave webhook call, closing BaseRequestDto over the FlutterWavesWebhook
 * model.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.SubscriptionModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto
{
    public class FluttwewaveWebhookRequestDto : BaseRequestDto<FlutterWavesWebhook>
    {
    }
}
