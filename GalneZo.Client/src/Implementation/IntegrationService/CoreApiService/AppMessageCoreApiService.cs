/*
 * Wraps the core API's app-message endpoints. Each public call fixes an HTTP verb, a route and an
 * optional JSON body and passes them to one private helper. That helper reads fresh settings and
 * the stored JWT on every call, sends through HttpClientHelper, and deserializes into the base
 * response wrapper; any failure becomes a null result.
 */
using ALTEVEL.Client.Services.Interface.IntegrationServices.ExternalAPIService;
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.IntegrationServices.ExternalAPIService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.DatabaseModels.MessageModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService
{
    public class AppMessageCoreApiService : IAppMessageCoreApiService
    {
        private readonly IAppSettingGeneratorService _appsettingGenerator;
        private readonly ISecureStorageService _secureStorage;
        private readonly HttpClientHelper _httpClient = new HttpClientHelper();

        public AppMessageCoreApiService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage)
        {
            _appsettingGenerator = appsettingGenerator;
            _secureStorage = secureStorage;
        }

        public Task<BaseResponseDto<List<AppMessageModel>>> Get() =>
            Call<List<AppMessageModel>>(new HttpClientRequestTypes().Get, "/api/AppMessage", null);

        /// <summary>
        /// The key is percent-encoded so it cannot break the query string: "a b&amp;c" becomes
        /// "a%20b%26c". A null key throws from EscapeDataString before Call runs, so that error is
        /// not caught. An empty JSON object is the POST body.
        /// </summary>
        public Task<BaseResponseDto<AppMessageModel>> Dismiss(string key) =>
            Call<AppMessageModel>(new HttpClientRequestTypes().Post, $"/api/AppMessage/Dismiss?key={Uri.EscapeDataString(key)}", "{}");

        private async Task<BaseResponseDto<T>> Call<T>(int method, string path, string body) where T : class
        {
            try
            {
                var appsetting = _appsettingGenerator.GenerateAppSetting();
                var jwt = await _secureStorage.Get(GalneZo.Client.ClientConstants.ClientSecureKeys.CoreApiJwtToken);
                var raw = await _httpClient.MakeHTTPRequest(new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = method,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = path,
                    jwtToken = jwt,
                    Request = body
                });
                // Replacing null with an empty string avoids the ArgumentNullException that
                // JsonConvert throws for a null input.
                if (raw == null) raw = string.Empty;
                return JsonConvert.DeserializeObject<BaseResponseDto<T>>(raw);
            }
            catch (Exception)
            {
                // Settings, storage, transport and parsing errors all end here, so callers must
                // null-check the result rather than catch.
                return null;
            }
        }
    }
}
