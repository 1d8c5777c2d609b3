/*
 * Fetches the currency list and the community-link list from the core API, each as a GET request
 * with a JWT and a JSON reply. Both methods follow the same path: build settings from the
 * app-setting generator, start reading the token from secure storage, send the request through the
 * shared HttpClientHelper, then deserialize the body with Newtonsoft.Json. Any exception thrown
 * during the call or the parse is caught and ignored. The caller then receives an empty list, so a
 * failure looks the same as an empty result.
 */
using GalneZo.Client.ClientConstants;
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Implementation.ProcessService;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.DatabaseModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService
{
    public class UtilityApiService : IUtilityApiService
    {
        private readonly IAppSettingGeneratorService _appsettingGenerator;
        private readonly ISecureStorageService _secureStorage;
        readonly FormMultitypeFileTypes formFileTypes = new();
        /// <summary>
        /// A single helper instance per service object, used by both methods.
        /// </summary>
        HttpClientHelper _httpClient = new();

        public UtilityApiService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage)
        {
            _appsettingGenerator = appsettingGenerator;
            _secureStorage = secureStorage;
        }

        public async Task<List<Currency>> GetCurrency()
        {
            // Empty default returned when the request or the parse throws.
            var response = new List<Currency>();
            // The settings are built outside the try, so an exception from GenerateAppSetting
            // reaches the caller rather than producing an empty list.
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            try
            {
                // The token read starts here and is awaited inside the request initializer, so the
                // request is sent only after the token is available.
                var tokenTask = _secureStorage.Get(
                ClientSecureKeys.CoreApiJwtToken);
                var responseBody = await _httpClient.MakeHTTPRequest(new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Get,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/Utilities/GetAllCurrency",
                    jwtToken = await tokenTask


                });

                // If the body is the JSON literal null, DeserializeObject returns null, and that
                // null replaces the empty default.
                response = JsonConvert.DeserializeObject<List<Currency>>(responseBody);

            }
            catch (Exception)
            {

            }

            return response;


        }

        /// <summary>
        /// Same flow as GetCurrency, differing only in the path and the result type.
        /// </summary>
        public async Task<List<CommunityLink>> GetCommunityLinks()
        {
            var response = new List<CommunityLink>();
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            try
            {
                var tokenTask = _secureStorage.Get(
                ClientSecureKeys.CoreApiJwtToken);
                var responseBody = await _httpClient.MakeHTTPRequest(new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Get,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/Utilities/GetAllCommunityLinks",
                    jwtToken = await tokenTask
                });

                response = JsonConvert.DeserializeObject<List<CommunityLink>>(responseBody);

            }
            catch (Exception)
            {

            }

            return response;


        }
    }
}
