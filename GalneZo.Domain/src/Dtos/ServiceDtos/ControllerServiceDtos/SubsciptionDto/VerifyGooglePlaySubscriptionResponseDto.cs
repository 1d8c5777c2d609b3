/*
 * Response to a Google Play verification, carrying a VerifyGooglePlaySubscriptionResultModel.
 */
namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto
{
    public class VerifyGooglePlaySubscriptionResponseDto : BaseResponseDto<VerifyGooglePlaySubscriptionResultModel>
    {
    }
}
