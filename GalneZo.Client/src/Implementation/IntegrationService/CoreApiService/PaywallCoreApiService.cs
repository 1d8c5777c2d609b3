/*
 * Sends a purchase record to the core API and returns the parsed reply, or null if anything goes
 * wrong. RecordPurchase serializes its input to JSON and hands it to the private Call<T> helper.
 * Call<T> reads the API base URL from the generated app settings and the JWT from secure storage,
 * posts the body through HttpClientHelper, and deserializes the reply into BaseResponseDto<T>.
 */
using GalneZo.Client.ClientConstants;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Client.Helper;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.DatabaseModels.PaywallModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService
{
    public class PaywallCoreApiService : IPaywallCoreApiService
    {
        private readonly IAppSettingGeneratorService _appsettingGenerator;
        private readonly ISecureStorageService _secureStorage;
        private readonly HttpClientHelper _httpClient = new HttpClientHelper();

        public PaywallCoreApiService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage)
        {
            _appsettingGenerator = appsettingGenerator;
            _secureStorage = secureStorage;
        }

        public Task<BaseResponseDto<PurchaseSourceCount>?> RecordPurchase(PurchaseSourceRequestModel input) =>
            Call<PurchaseSourceCount>(new HttpClientRequestTypes().Post, "/api/Paywall/Purchase", JsonConvert.SerializeObject(input));

        /// <summary>
        /// Settings and token are fetched on every call, not cached, so a token stored after this
        /// service was created is used by the next request. Any exception, whether from reading
        /// storage, sending or parsing, is swallowed and becomes a null result.
        /// </summary>
        private async Task<BaseResponseDto<T>?> Call<T>(int method, string path, string body) where T : class
        {
            try
            {
                var appsetting = _appsettingGenerator.GenerateAppSetting();
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
                var json = await _httpClient.MakeHTTPRequest(new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = method,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = path,
                    jwtToken = jwtToken,
                    Request = body
                });
                // A null reply body is replaced with an empty string, so the deserializer is never
                // handed null.
                return JsonConvert.DeserializeObject<BaseResponseDto<T>>(json ?? string.Empty);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
