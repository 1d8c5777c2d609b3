/*
 * Calls the core API's homepage slider endpoints from the client and turns each JSON reply into a
 * typed response DTO. Every method follows the same sequence: generate app settings for the base
 * URL, read the stored core API JWT, fill an HttpClientRequestViewModel, hand it to the shared
 * HttpClientHelper and deserialize the returned string. GetAll uses GET with no body. Get, Delete,
 * Add and Update use POST, and Add and Update send multipart form data that carries the image. An
 * exception inside the try produces a fresh DTO marked "01" and "Process failed" instead of
 * reaching the caller.
 */
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.HompageSliderDto;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.DatabaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.HomepageSliderModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using GalneZo.Client.ClientConstants;
namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService;

/// <summary>
/// Settings source and secure storage arrive through the primary constructor, while the HTTP helper
/// and form type table are created per instance rather than injected.
/// </summary>
public class HomePageSliderCoreApiService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage) : IHomePageSliderCoreApiService
{
    private readonly IAppSettingGeneratorService _appsettingGenerator = appsettingGenerator;
    private readonly ISecureStorageService _secureStorage = secureStorage;
    
    /// <summary>
    /// One helper instance serves every request this service makes.
    /// </summary>
    private HttpClientHelper _httpClient = new HttpClientHelper();
    
    /// <summary>
    /// Supplies the content type ids that tag each multipart pair as a string or a byte array.
    /// </summary>
    private readonly FormMultitypeFileTypes formFileTypes = new FormMultitypeFileTypes();
    
    public async Task<GetAllHomepageSliderResponseDto> GetAll()
    {
        // Created before the try so the catch block has an object to mark as failed when the
        // request or the deserialization throws.
        var response = new GetAllHomepageSliderResponseDto();

        // Settings are generated outside the try, so an exception here reaches the caller instead
        // of becoming an "01" response.
        var appsetting = _appsettingGenerator.GenerateAppSetting();

        try
        {
            // The token is read on every call rather than cached, so a token replaced in storage
            // is used by the next request.
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

            var reqObj = new HttpClientRequestViewModel()
            {
                BaseUrl = appsetting.ApiBaseUrl, HttpClientCallFomatId = new HttpClientRequestTypes().Get,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = $"/api/HomePageSlider/GetAll",
                jwtToken = jwtToken
            };

            var data = await _httpClient.MakeHTTPRequest(reqObj);

            // On success the pre-built instance is replaced by whatever the server's JSON
            // describes, not merged with it.
            response = JsonConvert.DeserializeObject<GetAllHomepageSliderResponseDto>(data);
        }
        catch (Exception ex)
        {
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }
        
        return response;
    }

    public async Task<GetSingleHomepageSliderResponseDto> Get(IDPayload input)
    {
        var response = new GetSingleHomepageSliderResponseDto();

        var appsetting = _appsettingGenerator.GenerateAppSetting();
        // The id payload is serialized outside the try, so a serialization exception propagates to
        // the caller just as a settings failure does.
        var jsonPayload = JsonConvert.SerializeObject(input);

        try
        {
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

            // Fetching one slider is a POST with the id in a JSON body rather than a GET with a
            // query string.
            var reqObj = new HttpClientRequestViewModel()
            {
                BaseUrl = appsetting.ApiBaseUrl, HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = $"/api/HomePageSlider/Get",
                jwtToken = jwtToken,
                Request = jsonPayload
            };

            var data = await _httpClient.MakeHTTPRequest(reqObj);

            response = JsonConvert.DeserializeObject<GetSingleHomepageSliderResponseDto>(data);
        }
        catch (Exception ex)
        {
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }
        
        return response;
    }

    public async Task<DeleteHomepageSliderResponseDto> Delete(IDPayload input)
    {
        var response = new DeleteHomepageSliderResponseDto();

        var appsetting = _appsettingGenerator.GenerateAppSetting();
        var jsonPayload = JsonConvert.SerializeObject(input);

        try
        {
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

            // Same POST-with-JSON-id shape as Get, differing only in path and response type.
            var reqObj = new HttpClientRequestViewModel()
            {
                BaseUrl = appsetting.ApiBaseUrl, HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = $"/api/HomePageSlider/Delete",
                jwtToken = jwtToken,
                Request = jsonPayload
            };

            var data = await _httpClient.MakeHTTPRequest(reqObj);

            response = JsonConvert.DeserializeObject<DeleteHomepageSliderResponseDto>(data);
        }
        catch (Exception ex)
        {
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }
        
        return response;
    }

    public async Task<AddHomepageSliderResponseDto> Add(AddHomepageSliderRequestModel input)
    {
        var response = new AddHomepageSliderResponseDto();

        var appsetting = _appsettingGenerator.GenerateAppSetting();
        // The whole model is serialized into Request here, and its image is also attached as a
        // multipart pair below.
        var jsonPayload = JsonConvert.SerializeObject(input);

        try
        {
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

            // The reply is still requested as JSON even though the body goes out as multipart form
            // data.
            var reqObj = new HttpClientRequestViewModel()
            {
                BaseUrl = appsetting.ApiBaseUrl, HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().multipartFormData,
                PathUrl = $"/api/HomePageSlider/Add",
                jwtToken = jwtToken,
                Request = jsonPayload,
                MultipartPair = new List<HttpClientMultipartPair>()
                {
                    new HttpClientMultipartPair()
                    {
                        // The image bytes travel as a file part named "ImageFile", tagged with the
                        // byte array content type id.
                        FileName = "ImageFile", FormContent = input.ImageFile, FormContentTypeId = formFileTypes.ByteArrayTypeId
                    },
                }
            };

            var data = await _httpClient.MakeHTTPRequest(reqObj);

            response = JsonConvert.DeserializeObject<AddHomepageSliderResponseDto>(data);
        }
        catch (Exception ex)
        {
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }
        
        return response;
    }

    public async Task<UpdateHomepageSliderResponseDto> Update(UpdateHomepageSliderRequestModel input)
    {
        var response = new UpdateHomepageSliderResponseDto();

        var appsetting = _appsettingGenerator.GenerateAppSetting();
        var jsonPayload = JsonConvert.SerializeObject(input);

        try
        {
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

            // Built like Add, plus a text part named "Id" with the string type id that identifies
            // the slider alongside the new image file.
            var reqObj = new HttpClientRequestViewModel()
            {
                BaseUrl = appsetting.ApiBaseUrl, HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().multipartFormData,
                PathUrl = $"/api/HomePageSlider/Update",
                jwtToken = jwtToken,
                Request = jsonPayload,
                MultipartPair = new List<HttpClientMultipartPair>()
                {
                    new HttpClientMultipartPair() { FormName = "Id", FormContent = input.Id, FormContentTypeId = formFileTypes.StringTypeId },
                    new HttpClientMultipartPair()
                    {
                        FileName = "ImageFile", FormContent = input.ImageFile, FormContentTypeId = formFileTypes.ByteArrayTypeId
                    },
                }
            };

            var data = await _httpClient.MakeHTTPRequest(reqObj);

            response = JsonConvert.DeserializeObject<UpdateHomepageSliderResponseDto>(data);
        }
        catch (Exception ex)
        {
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }
        
        return response;
    }

}
