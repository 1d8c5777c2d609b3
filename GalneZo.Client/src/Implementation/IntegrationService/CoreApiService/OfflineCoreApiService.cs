/*
 * Requests an offline download package for one examination from the core API. Download passes the
 * id in the query string and an empty JSON object as the POST body to the private Call helper.
 * Call adds the stored JWT, sends JSON and deserializes the reply into
 * BaseResponseDto<OfflineDownloadModel>, or returns null on any exception.
 */
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.DatabaseModels.OfflineModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;
using GalneZo.Client.ClientConstants;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService;

public class OfflineCoreApiService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage) : IOfflineCoreApiService
{
    private readonly IAppSettingGeneratorService _appsettingGenerator = appsettingGenerator;
    private readonly ISecureStorageService _secureStorage = secureStorage;
    private readonly HttpClientHelper _httpClient = new HttpClientHelper();

    /// <summary>
    /// For examination 15 the path becomes "/api/Offline/Download?examinationId=15", and the body
    /// is the literal "{}" rather than null.
    /// </summary>
    public Task<BaseResponseDto<OfflineDownloadModel>> Download(long examinationId)
        => Call<OfflineDownloadModel>(new HttpClientRequestTypes().Post, $"/api/Offline/Download?examinationId={examinationId}", "{}");

    private async Task<BaseResponseDto<T>?> Call<T>(int method, string path, string? body) where T : class
    {
        try
        {
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            string? jwt = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
            // A null reply becomes an empty string before deserialization, because
            // DeserializeObject rejects a null argument.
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
