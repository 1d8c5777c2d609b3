/*
 * Reads a referral record and submits a referral-code claim through the core API. Get and Claim
 * only pick the HTTP method, the path and an optional JSON body. The private Call does the shared
 * work: it loads settings, fetches the stored JWT, sends the request through the instance's
 * HttpClientHelper and deserializes the reply into BaseResponseDto<ReferralModel>. Any exception
 * is caught and null is returned, so callers must treat null as failure.
 */
using GalneZo.Client.ClientConstants;
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.DatabaseModels.ReferralModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService;

public class ReferralCoreApiService : IReferralCoreApiService
{
    private readonly IAppSettingGeneratorService _appsettingGenerator;
    private readonly ISecureStorageService _secureStorage;
    private readonly HttpClientHelper _httpClient = new HttpClientHelper();

    public ReferralCoreApiService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage)
    {
        _appsettingGenerator = appsettingGenerator;
        _secureStorage = secureStorage;
    }

    /// <summary>
    /// A GET with neither a query string nor a body; only the stored JWT accompanies the path.
    /// </summary>
    public Task<BaseResponseDto<ReferralModel>> Get()
        => Call<ReferralModel>(new HttpClientRequestTypes().Get, "/api/Referral", null);

    /// <summary>
    /// The raw code string is wrapped in a ReferralClaimRequestModel and serialized, so it travels
    /// in the JSON body rather than the URL and needs no URL escaping.
    /// </summary>
    public Task<BaseResponseDto<ReferralModel>> Claim(string code)
        => Call<ReferralModel>(new HttpClientRequestTypes().Post, "/api/Referral/Claim",
            JsonConvert.SerializeObject(new ReferralClaimRequestModel { Code = code }));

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
