/*
 * Talks to the core API's review endpoints: a summary, a list of due items capped by a limit, and
 * submission of an answer. Each public method is a one-line wrapper that picks GET or POST, a path
 * and an optional serialized body. It then defers to the private Call for settings, the JWT
 * lookup, the HTTP send and deserialization into BaseResponseDto<T>. Call returns null on any
 * exception, so every wrapper's result must be null-checked.
 */
using GalneZo.Client.ClientConstants;
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.DatabaseModels.ReviewModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService;

public class ReviewCoreApiService : IReviewCoreApiService
{
    private readonly IAppSettingGeneratorService _appsettingGenerator;
    private readonly ISecureStorageService _secureStorage;
    private readonly HttpClientHelper _httpClient = new HttpClientHelper();

    public ReviewCoreApiService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage)
    {
        _appsettingGenerator = appsettingGenerator;
        _secureStorage = secureStorage;
    }

    public Task<BaseResponseDto<ReviewSummaryModel>> Summary()
        => Call<ReviewSummaryModel>(new HttpClientRequestTypes().Get, "/api/Review/Summary", null);

    /// <summary>
    /// limit goes into the query string unchecked; Due(20) requests "/api/Review/Due?limit=20", and
    /// no range check happens on this side.
    /// </summary>
    public Task<BaseResponseDto<ReviewDueModel>> Due(int limit)
        => Call<ReviewDueModel>(new HttpClientRequestTypes().Get, $"/api/Review/Due?limit={limit}", null);

    /// <summary>
    /// The whole ReviewAnswerRequestModel is serialized and posted, and the reply is parsed as
    /// ReviewAnswerResultModel, a different type from the request.
    /// </summary>
    public Task<BaseResponseDto<ReviewAnswerResultModel>> Answer(ReviewAnswerRequestModel input)
        => Call<ReviewAnswerResultModel>(new HttpClientRequestTypes().Post, "/api/Review/Answer", JsonConvert.SerializeObject(input));

    private async Task<BaseResponseDto<T>> Call<T>(int method, string path, string? body) where T : class
    {
        try
        {
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
            string resp = await _httpClient.MakeHTTPRequest(new HttpClientRequestViewModel()
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = method,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = path,
                jwtToken = jwtToken,
                Request = body,
            });

            return JsonConvert.DeserializeObject<BaseResponseDto<T>>(resp ?? string.Empty)!;
        }
        catch (Exception)
        {
            return null!;
        }
    }
}
