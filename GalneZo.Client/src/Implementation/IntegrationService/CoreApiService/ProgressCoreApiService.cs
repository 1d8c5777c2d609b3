/*
 * Reads and updates the user's progress record through the core API. Get fetches it with no body.
 * SetWeeklyGoal and SetTimeZone each wrap their single argument in a small request model,
 * serialize it and post it. All three expect a ProgressModel back and go through the private
 * Call<T> helper. That helper gathers the base URL and stored JWT for each request and returns
 * null instead of throwing on any failure.
 */
using GalneZo.Client.ClientConstants;
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.DatabaseModels.ProgressModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService
{
    public class ProgressCoreApiService : IProgressCoreApiService
    {
        private readonly IAppSettingGeneratorService _appsettingGenerator;
        private readonly ISecureStorageService _secureStorage;
        private readonly HttpClientHelper _httpClient = new HttpClientHelper();

        public ProgressCoreApiService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage)
        {
            _appsettingGenerator = appsettingGenerator;
            _secureStorage = secureStorage;
        }

        /// <summary>
        /// The body is null here, which is why Call takes a nullable string.
        /// </summary>
        public Task<BaseResponseDto<ProgressModel>?> Get() =>
            Call<ProgressModel>(new HttpClientRequestTypes().Get, "/api/Progress", null);

        /// <summary>
        /// daysPerWeek is passed through as given; no range is checked on this side.
        /// </summary>
        public Task<BaseResponseDto<ProgressModel>?> SetWeeklyGoal(int daysPerWeek) =>
            Call<ProgressModel>(new HttpClientRequestTypes().Post, "/api/Progress/Goal",
                JsonConvert.SerializeObject(new WeeklyGoalRequestModel { DaysPerWeek = daysPerWeek }));

        public Task<BaseResponseDto<ProgressModel>?> SetTimeZone(string timeZone) =>
            Call<ProgressModel>(new HttpClientRequestTypes().Post, "/api/Progress/TimeZone",
                JsonConvert.SerializeObject(new TimeZoneRequestModel { TimeZone = timeZone }));

        /// <summary>
        /// The token is read from secure storage on every call, so signing in or out between calls
        /// takes effect without recreating the service. A null result means that the token read,
        /// the request or the parsing threw, and callers cannot tell which.
        /// </summary>
        private async Task<BaseResponseDto<T>?> Call<T>(int method, string path, string? body) where T : class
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
                return JsonConvert.DeserializeObject<BaseResponseDto<T>>(json ?? string.Empty);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
