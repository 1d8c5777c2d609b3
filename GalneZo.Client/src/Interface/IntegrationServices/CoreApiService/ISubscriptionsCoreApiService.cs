/*
 * Declares the subscription calls: list all, get the core subscription, and get or delete one by
 * IDPayload. It also reads a user's latest or all subscriptions by IDPayload and adds and updates
 * from models. Further purchase calls are named for Microsoft Store, Flutterwave and Google Play.
 */
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.CommunityPostDto;
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto;
using GalneZo.Domain.Models.ExternalApiModels;
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService
{
    public interface ISubscriptionsCoreApiService
    {
        Task<GetAllSubscriptionResponseDto> GetAll();
        Task<CoreSubscriptionResponseDto> GetCoreSubscription();
        Task<GetSingleSubscriptionResponseDto> Get(IDPayload input);
        Task<DeleteSubscriptionResponseDto> Delete(IDPayload input);
        Task<AddSubscriptionResponseDto> Add(AddUserSubscriptionModel input);
        Task<UpdateCommunityPostResponseDto> Update(UpdateSubsciptionModel input);
        Task<GetLatestUserSubscriptionResponseDto> GetUserLastSubscription(IDPayload input);
        Task<GetAllUserSubscriptionResponseDto> GetUserSubscriptions(IDPayload input);
        Task<BaseResponseDto<string>> GetMicrosoftServiceTicket();
        /// <summary>
        /// Returns a BoolPayload inside BaseResponseDto, unlike the dedicated response DTOs of the
        /// Flutterwave and Google Play calls.
        /// </summary>
        Task<BaseResponseDto<BoolPayload>> SubmitMicrosoftStorePurchase(string b2bKey, string storeProductId);
        Task<InitiateFlutterwavePaymentResponseDto> InitiateFlutterwavePayment(FlutterwaveRequestModel input);
        /// <summary>
        /// Needs both the Google product id and the purchase token.
        /// </summary>
        Task<VerifyGooglePlaySubscriptionResponseDto> VerifyGooglePlaySubscription(string googleProductId, string purchaseToken);
    }
}
