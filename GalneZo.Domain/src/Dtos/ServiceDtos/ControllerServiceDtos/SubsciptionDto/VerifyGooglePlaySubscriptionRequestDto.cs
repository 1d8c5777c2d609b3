/*
 * Request to verify a Google Play subscription, typed with
 * VerifyGooglePlaySubscriptionRequestModel.
 */
namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto
{
    public class VerifyGooglePlaySubscriptionRequestDto : BaseRequestDto<VerifyGooglePlaySubscriptionRequestModel>
    {
    }
}
