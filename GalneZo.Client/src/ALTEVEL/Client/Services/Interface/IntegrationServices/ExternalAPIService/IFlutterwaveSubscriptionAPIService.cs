/*
 * Declares one asynchronous call that turns a Flutterwave payment request model into payment-link
 * response data.
 */
using GalneZo.Domain.Models.ExternalApiModels;

namespace ALTEVEL.Client.Services.Interface.IntegrationServices.ExternalAPIService
{
    public interface IFlutterwaveSubscriptionAPIService
    {
        Task<FlutterwaveResponseModelData> GetPaymentlink(FlutterwaveRequestModel flutterwaveRequestModel);
    }
}
