/*
 * Fetches readiness data for one examination body from the core API. The public Get method only
 * chooses the HTTP method and path, then hands off to the private generic Call. Call reads
 * settings and the stored JWT, sends the request through the instance's HttpClientHelper and
 * deserializes the reply into BaseResponseDto<T>. Any exception yields null instead of a response
 * object, so callers must check for null before reading it.
 */
using GalneZo.Client.ClientConstants;
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.DatabaseModels.ReadinessModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService;

public class ReadinessCoreApiService : IReadinessCoreApiService
{
    private readonly IAppSettingGeneratorService _appsettingGenerator;
    private readonly ISecureStorageService _secureStorage;
    private readonly HttpClientHelper _httpClient = new HttpClientHelper();

    public ReadinessCoreApiService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage)
    {
        _appsettingGenerator = appsettingGenerator;
        _secureStorage = secureStorage;
    }

    /// <summary>
    /// For examinationBodyId 7 the path becomes "/api/Readiness?examinationBodyId=7"; no body is
    /// sent.
    /// </summary>
    public Task<BaseResponseDto<ReadinessModel>> Get(long examinationBodyId)
        => Call<ReadinessModel>(new HttpClientRequestTypes().Get, $"/api/Readiness?examinationBodyId={examinationBodyId}", null);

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

            // The ?? string.Empty keeps a null reply away from DeserializeObject, which rejects a
            // null argument with an exception.
            return JsonConvert.DeserializeObject<BaseResponseDto<T>>(resp ?? string.Empty)!;
        }
        catch (Exception)
        {
            return null!;
        }
    }
}
