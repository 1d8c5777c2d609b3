/*
 * Request for a Google subscription message, typed with a message model from the Google models
 * namespace.
 */
using GalneZo.Domain.Models.ServiceModels.ProcessServices.GoogleModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto
{
    public class GoogleSubscriptionRequestDto : BaseRequestDto<GooglePubSubDecompiledMessage>
    {
    }
}
