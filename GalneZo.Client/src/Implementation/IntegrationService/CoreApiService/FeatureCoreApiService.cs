/*
 * Reads the feature switch list from the core API through a generic helper. The helper builds an
 * authenticated JSON request from app settings and the stored JWT token, sends it and deserialises
 * the reply into a base response envelope typed by the caller. Get is the only public entry point
 * and sends a GET to the feature path with no body. On any exception the helper returns null, even
 * though its signature promises an envelope.
 */
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.DatabaseModels.FeatureModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;
using GalneZo.Client.ClientConstants;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService
{
    public class FeatureCoreApiService : IFeatureCoreApiService
    {
        private readonly IAppSettingGeneratorService _appsettingGenerator;
        private readonly ISecureStorageService _secureStorage;
        /// <summary>
        /// Created once per service instance and reused by every Call.
        /// </summary>
        private readonly HttpClientHelper _httpClient = new HttpClientHelper();

        public FeatureCoreApiService(
            IAppSettingGeneratorService appsettingGenerator,
            ISecureStorageService secureStorage)
        {
            _appsettingGenerator = appsettingGenerator;
            _secureStorage = secureStorage;
        }

        /// <summary>
        /// Passes the Get request type and the feature path to Call and leaves the body null.
        /// </summary>
        public Task<BaseResponseDto<List<FeatureSwitchModel>>> Get()
            => Call<List<FeatureSwitchModel>>(
                new HttpClientRequestTypes().Get, "/api/Feature");

        /// <summary>
        /// method must be one of the HttpClientRequestTypes values. body is sent as the raw request
        /// content and stays null for calls without a payload.
        /// </summary>
        private async Task<BaseResponseDto<T>> Call<T>(int method, string path, string? body = null)
            where T : class
        {
            try
            {
                ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
                // Settings and token are both read inside the try, so an error in either of them
                // also ends in the null return.
                string? jwt = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

                HttpClientRequestViewModel request = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = method,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = path,
                    jwtToken = jwt,
                    Request = body
                };

                string res = await _httpClient.MakeHTTPRequest(request);
                // Makes sure the deserializer is given a string even when the helper returns null.
                res ??= string.Empty;
                return JsonConvert.DeserializeObject<BaseResponseDto<T>>(res)!;
            }
            catch (Exception)
            {
                // Failures come back as null, so callers of Get must check for null before they
                // read ResponseCode or Response.
                return null!;
            }
        }
    }
}
