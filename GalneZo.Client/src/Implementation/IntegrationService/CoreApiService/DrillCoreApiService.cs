/*
 * Wraps the drill endpoints of the core API. Each public method builds a relative path and, for
 * answers, a JSON body, then hands them to the private Call helper. Call reads the API base URL
 * from generated app settings and the JWT from secure storage, sends the request through the
 * shared HttpClientHelper, and deserializes the reply into a BaseResponseDto envelope. Callers
 * must expect a null result, because Call catches every exception.
 */
using GalneZo.Client.ClientConstants;
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.DatabaseModels.DrillModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService
{
    public class DrillCoreApiService : IDrillCoreApiService
    {
        private readonly IAppSettingGeneratorService _appsettingGenerator;
        private readonly ISecureStorageService _secureStorage;
        private readonly HttpClientHelper _httpClient = new HttpClientHelper();

        public DrillCoreApiService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage)
        {
            _appsettingGenerator = appsettingGenerator;
            _secureStorage = secureStorage;
        }

        public Task<BaseResponseDto<DrillModel>> Today(long examinationBodyId, string day)
        {
            // The day text is percent-escaped so that spaces or ampersands cannot split the query
            // string: for example "a b&c" is sent as "a%20b%26c", while the numeric id is inserted
            // as is.
            return Call<DrillModel>(new HttpClientRequestTypes().Get, $"/api/Drill/Today?examinationBodyId={examinationBodyId}&day={Uri.EscapeDataString(day)}");
        }

        public Task<BaseResponseDto<DrillAnswerResultModel>> Answer(DrillAnswerRequestModel input)
        {
            string body = JsonConvert.SerializeObject(input);
            return Call<DrillAnswerResultModel>(new HttpClientRequestTypes().Post, "/api/Drill/Answer", body);
        }

        /// <summary>
        /// Summary is keyed only by day, unlike Today, which also sends an examination body id.
        /// </summary>
        public Task<BaseResponseDto<DrillSummaryModel>> Summary(string day)
        {
            return Call<DrillSummaryModel>(new HttpClientRequestTypes().Get, $"/api/Drill/Summary?day={Uri.EscapeDataString(day)}");
        }

        /// <summary>
        /// Settings lookup, token read, the request and deserialization all sit inside one try
        /// block, so any failure among them returns null rather than throwing.
        /// </summary>
        private async Task<BaseResponseDto<T>> Call<T>(int method, string path, string? body = null) where T : class
        {
            try
            {
                var appsetting = _appsettingGenerator.GenerateAppSetting();
                string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

                string result = await _httpClient.MakeHTTPRequest(new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = method,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = path,
                    jwtToken = jwtToken,
                    Request = body
                });

                // A null reply is swapped for an empty string because Newtonsoft's
                // DeserializeObject throws on a null argument, whereas an empty string
                // deserializes to null.
                result = result ?? string.Empty;
                return JsonConvert.DeserializeObject<BaseResponseDto<T>>(result);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
