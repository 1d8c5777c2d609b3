/*
 * Carries the Google product id and the purchase token to verify. Both default to empty strings,
 * not null.
 */
namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto
{
    public class VerifyGooglePlaySubscriptionRequestModel
    {
        public string GoogleProductId { get; set; } = string.Empty;
        public string PurchaseToken { get; set; } = string.Empty;
    }
}
