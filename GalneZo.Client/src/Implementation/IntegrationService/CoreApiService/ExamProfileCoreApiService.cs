/*
 * Fetches the full list of exam profiles from the core API with a JSON GET that carries no JWT
 * token, then unwraps the list from the base response envelope. Application settings are read on
 * every call to build the request. Any failure comes back as null rather than as an exception,
 * whether it is a thrown error, a reply that cannot be parsed or an envelope with a different
 * response code.
 */
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.DatabaseModels.ExamProfileModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService
{
    public class ExamProfileCoreApiService : IExamProfileCoreApiService
    {
        private readonly IAppSettingGeneratorService _appsettingGenerator;
        /// <summary>
        /// One helper instance is created with the service object and reused for every request it
        /// makes.
        /// </summary>
        private readonly HttpClientHelper _httpClient = new HttpClientHelper();

        public ExamProfileCoreApiService(IAppSettingGeneratorService appsettingGenerator)
        {
            _appsettingGenerator = appsettingGenerator;
        }

        public async Task<List<ExamProfileModel>?> GetAll()
        {
            try
            {
                // Settings are regenerated on each call, so the base URL is taken fresh for every
                // request.
                ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();

                HttpClientRequestViewModel request = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Get,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/ExamProfile/GetAll",
                };

                string res = await _httpClient.MakeHTTPRequest(request);
                // Replaces a null body with an empty string so the deserializer is always given a
                // string.
                res ??= string.Empty;
                BaseResponseDto<List<ExamProfileModel>>? response =
                    JsonConvert.DeserializeObject<BaseResponseDto<List<ExamProfileModel>>>(res);

                // The list is returned only when the envelope exists and its ResponseCode equals
                // "00". A missing envelope or any other code gives null, so callers see the same
                // null for a rejected reply as for an unreadable one.
                return response?.ResponseCode == "00" ? response.Response : null;
            }
            catch
            {
                // Exceptions from settings, transport or JSON parsing are all swallowed here and
                // reported as null.
                return null;
            }
        }
    }
}
