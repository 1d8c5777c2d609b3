/*
 * Wraps the core API leaderboard endpoints. Get reads the leaderboard for one examination body,
 * and SetJoined posts a join or leave choice for it. Both delegate to the private Call helper,
 * which attaches the stored JWT, sends JSON and deserializes the reply into
 * BaseResponseDto<LeaderboardModel>.
 */
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.DatabaseModels.LeaderboardModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;
using GalneZo.Client.ClientConstants;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService;

public class LeaderboardCoreApiService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage) : ILeaderboardCoreApiService
{
    private readonly IAppSettingGeneratorService _appsettingGenerator = appsettingGenerator;
    private readonly ISecureStorageService _secureStorage = secureStorage;
    private readonly HttpClientHelper _httpClient = new HttpClientHelper();

    /// <summary>
    /// The id goes in the query string, so for id 42 the path is
    /// "/api/Leaderboard?examinationBodyId=42" and no body is sent.
    /// </summary>
    public Task<BaseResponseDto<LeaderboardModel>> Get(long examinationBodyId)
        => Call<LeaderboardModel>(new HttpClientRequestTypes().Get, $"/api/Leaderboard?examinationBodyId={examinationBodyId}", null);

    /// <summary>
    /// Join and leave both go to the same Join endpoint, told apart only by the Join flag in the
    /// body.
    /// </summary>
    public Task<BaseResponseDto<LeaderboardModel>> SetJoined(long examinationBodyId, bool join)
        => Call<LeaderboardModel>(new HttpClientRequestTypes().Post, $"/api/Leaderboard/Join?examinationBodyId={examinationBodyId}", JsonConvert.SerializeObject(new LeaderboardJoinRequestModel { Join = join }));

    /// <summary>
    /// A null result stands for any exception, whether from settings, storage, transport or JSON,
    /// so callers must check for null before reading ResponseCode.
    /// </summary>
    private async Task<BaseResponseDto<T>?> Call<T>(int method, string path, string? body) where T : class
    {
        try
        {
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            string? jwt = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
            string data = await _httpClient.MakeHTTPRequest(new HttpClientRequestViewModel
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = method,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = path,
                jwtToken = jwt,
                Request = body
            }) ?? string.Empty;
            return JsonConvert.DeserializeObject<BaseResponseDto<T>>(data);
        }
        catch (Exception)
        {
            return null;
        }
    }
}
