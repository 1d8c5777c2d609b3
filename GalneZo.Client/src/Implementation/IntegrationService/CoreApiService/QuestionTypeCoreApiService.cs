/*
 * Wraps the core API's question-type endpoints for the client: list all, fetch one, delete, add
 * and update. All five methods follow the same steps. They build application settings, serialize
 * any input to JSON, read the stored JWT, and describe the call in an HttpClientRequestViewModel.
 * Then they send it through the instance's HttpClientHelper and deserialize the reply into the
 * method's own response DTO. A failure inside the try block becomes a response object with code
 * "01" and "Process failed" rather than an exception, so callers inspect ResponseCode instead of
 * catching.
 */
using GalneZo.Client.ClientConstants;
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.QuestionTypeDtos;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.QuestionTypeControllerService;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService;

public class QuestionTypeCoreApiService : IQuestionTypeCoreApiService
{
    private readonly IAppSettingGeneratorService _appsettingGenerator;
    private readonly ISecureStorageService _secureStorage;
    /// <summary>
    /// Created once per service instance rather than injected, so every call made by this object
    /// goes through the same helper.
    /// </summary>
    HttpClientHelper _httpClient = new HttpClientHelper();
    public QuestionTypeCoreApiService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage)
    {
        _appsettingGenerator = appsettingGenerator;
        _secureStorage = secureStorage;
    }

    /// <summary>
    /// Issues a GET to /api/QuestionType/GetAll with no request body and parses the reply as
    /// GetAllQuestionTypeResponseDto.
    /// </summary>
    public async Task<GetAllQuestionTypeResponseDto> GetAll()
    {
        // Pre-created so the catch block has an object to mark as failed when an exception happens
        // before deserialization replaces it.
        GetAllQuestionTypeResponseDto response = new GetAllQuestionTypeResponseDto();
        // Read outside the try, so an exception thrown while generating settings reaches the
        // caller instead of becoming a "01" response.
        ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();

        try
        {
            // The token is read from secure storage on every call rather than cached, so a token
            // stored after construction is used by the next request.
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
            HttpClientRequestViewModel httpClientRequestViewModel = new HttpClientRequestViewModel()
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Get,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = $"/api/QuestionType/GetAll",
                jwtToken = jwtToken,
            };

            string resp = await _httpClient.MakeHTTPRequest(httpClientRequestViewModel);
            // Replaces the pre-created response entirely; if deserialization throws, the catch
            // marks the original empty object instead.
            response = JsonConvert.DeserializeObject<GetAllQuestionTypeResponseDto>(resp);

        }
        catch (Exception)
        {
            // Any failure in the token lookup, the HTTP call or deserialization ends here; the
            // exception details are discarded and only this fixed code and message reach the
            // caller.
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }

        return response;
    }

    /// <summary>
    /// Fetches one question type by posting the IDPayload as a JSON body to /api/QuestionType/Get,
    /// so the lookup travels as a POST rather than a GET with a query string.
    /// </summary>
    public async Task<GetSingleQuestionTypeResponseDto> Get(IDPayload input)
    {
        GetSingleQuestionTypeResponseDto response = new GetSingleQuestionTypeResponseDto();
        ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
        // Serialized before the try, so a serialization exception propagates to the caller, just
        // like the settings call above it.
        string jsonPayload = JsonConvert.SerializeObject(input);

        try
        {
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
            HttpClientRequestViewModel httpClientRequestViewModel = new HttpClientRequestViewModel()
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = $"/api/QuestionType/Get",
                jwtToken = jwtToken,
                Request = jsonPayload,
            };

            string resp = await _httpClient.MakeHTTPRequest(httpClientRequestViewModel);
            response = JsonConvert.DeserializeObject<GetSingleQuestionTypeResponseDto>(resp);

        }
        catch (Exception)
        {
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }

        return response;
    }

    /// <summary>
    /// Same POST-with-IDPayload shape as Get, differing only in the path and the response type.
    /// </summary>
    public async Task<DeleteQuestionTypeResponseDto> Delete(IDPayload input)
    {
        DeleteQuestionTypeResponseDto response = new DeleteQuestionTypeResponseDto();
        ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
        string jsonPayload = JsonConvert.SerializeObject(input);

        try
        {
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
            HttpClientRequestViewModel httpClientRequestViewModel = new HttpClientRequestViewModel()
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = $"/api/QuestionType/Delete",
                jwtToken = jwtToken,
                Request = jsonPayload,
            };

            string resp = await _httpClient.MakeHTTPRequest(httpClientRequestViewModel);
            response = JsonConvert.DeserializeObject<DeleteQuestionTypeResponseDto>(resp);

        }
        catch (Exception)
        {
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }

        return response;
    }

    /// <summary>
    /// Posts the full QuestionTypeControllerRequestModel as JSON; Add and Update differ only in the
    /// path and the response DTO they deserialize into.
    /// </summary>
    public async Task<AddQuestionTypeResponseDto> Add(QuestionTypeControllerRequestModel input)
    {
        AddQuestionTypeResponseDto response = new AddQuestionTypeResponseDto();
        ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
        string jsonPayload = JsonConvert.SerializeObject(input);

        try
        {
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
            HttpClientRequestViewModel httpClientRequestViewModel = new HttpClientRequestViewModel()
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = $"/api/QuestionType/Add",
                jwtToken = jwtToken,
                Request = jsonPayload,
            };

            string resp = await _httpClient.MakeHTTPRequest(httpClientRequestViewModel);
            response = JsonConvert.DeserializeObject<AddQuestionTypeResponseDto>(resp);

        }
        catch (Exception)
        {
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }

        return response;
    }

    /// <summary>
    /// Mirrors Add except for the /Update path and UpdateQuestionTypeResponseDto, and keeps the
    /// same failure handling, so a failed update also comes back with code "01".
    /// </summary>
    public async Task<UpdateQuestionTypeResponseDto> Update(QuestionTypeControllerRequestModel input)
    {
        UpdateQuestionTypeResponseDto response = new UpdateQuestionTypeResponseDto();
        ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
        string jsonPayload = JsonConvert.SerializeObject(input);

        try
        {
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
            HttpClientRequestViewModel httpClientRequestViewModel = new HttpClientRequestViewModel()
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = $"/api/QuestionType/Update",
                jwtToken = jwtToken,
                Request = jsonPayload,
            };

            string resp = await _httpClient.MakeHTTPRequest(httpClientRequestViewModel);
            response = JsonConvert.DeserializeObject<UpdateQuestionTypeResponseDto>(resp);

        }
        catch (Exception)
        {
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }

        return response;
    }
}
