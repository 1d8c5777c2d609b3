/*
 * Reads the newsletter subscriber count and posts a newsletter through the core API, each call
 * carrying the stored core API JWT. Exceptions inside either request are swallowed, so callers
 * receive 0 or false instead.
 */
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos.EmailService;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;
using GalneZo.Client.ClientConstants;
namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService;

public class NewsLetterCoreApiService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage) : INewsLetterCoreApiService
{
    private readonly IAppSettingGeneratorService _appsettingGenerator = appsettingGenerator;
    private readonly ISecureStorageService _secureStorage = secureStorage;
    
    private HttpClientHelper _httpClient = new HttpClientHelper();
    public async Task<int> GetNumberOfSubscribers()
    {
        // 0 doubles as the failure value, so a failed request and a list with no subscribers look
        // the same to the caller.
        int response = 0;

        var appsetting = _appsettingGenerator.GenerateAppSetting();

        try
        {
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

            var reqObj = new HttpClientRequestViewModel()
            {
                BaseUrl = appsetting.ApiBaseUrl, HttpClientCallFomatId = new HttpClientRequestTypes().Get,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = $"/api/NewsLetter/GetNumberOfSubscribers",
                jwtToken = jwtToken,
            };

            var data = await _httpClient.MakeHTTPRequest(reqObj);

            // The reply body is read as a bare JSON number, not a wrapped response DTO: a body of
            // "125" gives 125.
            response = JsonConvert.DeserializeObject<int>(data);
        }
        catch (Exception ex)
        {
        }
        
        return response;
    }

    public async Task<bool> PostNewsLetter(EmailViewmodel input)
    {
        // false is returned whenever the try does not run to completion.
        bool response = false;
        // Settings and serialization run outside the try, so exceptions from them still reach the
        // caller.
        var appsetting = _appsettingGenerator.GenerateAppSetting();
        var jsonPayload = JsonConvert.SerializeObject(input);

        try
        {
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

            var reqObj = new HttpClientRequestViewModel()
            {
                BaseUrl = appsetting.ApiBaseUrl, HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = $"/api/NewsLetter/PostNewsLetter",
                jwtToken = jwtToken,
                Request = jsonPayload
            };

            // The reply's content is never examined, and the method reports true as soon as this
            // call returns without throwing.
            var data = await _httpClient.MakeHTTPRequest(reqObj);

            response = true;
        }
        catch (Exception ex)
        {
        }
        
        return response;
    }
}
