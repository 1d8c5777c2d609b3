/*
 * Asks the core API for the next paper recommended after a given result. Next supplies a GET path
 * with the result id in the query string and delegates to the private Call. Call loads app
 * settings and the stored JWT, sends the request through this instance's HttpClientHelper and
 * deserializes the JSON into BaseResponseDto<NextPaperModel>. Every exception is swallowed and
 * turned into null, so a null return is the only failure signal callers receive.
 */
using GalneZo.Client.ClientConstants;
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.DatabaseModels.RecommendationModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService;

public class RecommendationCoreApiService : IRecommendationCoreApiService
{
    private readonly IAppSettingGeneratorService _appsettingGenerator;
    private readonly ISecureStorageService _secureStorage;
    private readonly HttpClientHelper _httpClient = new HttpClientHelper();

    public RecommendationCoreApiService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage)
    {
        _appsettingGenerator = appsettingGenerator;
        _secureStorage = secureStorage;
    }

    /// <summary>
    /// resultId 42 produces "/api/Recommendation/Next?resultId=42"; the null body leaves Request
    /// unset for this GET.
    /// </summary>
    public Task<BaseResponseDto<NextPaperModel>> Next(long resultId)
        => Call<NextPaperModel>(new HttpClientRequestTypes().Get, $"/api/Recommendation/Next?resultId={resultId}", null);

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

            // A null reply string is swapped for an empty one before DeserializeObject, which
            // would otherwise throw on a null argument.
            return JsonConvert.DeserializeObject<BaseResponseDto<T>>(resp ?? string.Empty)!;
        }
        catch (Exception)
        {
            return null!;
        }
    }
}
