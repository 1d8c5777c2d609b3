/*
 * Wraps the remote API's examination session endpoints for the client. Each public method reads
 * the API base URL from freshly generated app settings and a JWT from secure storage, then builds
 * an HttpClientRequestViewModel for one fixed path. It sends that through the per-instance
 * HttpClientHelper and deserializes the JSON reply into the matching response DTO. GetAll issues a
 * GET with no body, while Get, Delete, Add and Update POST their input serialized as JSON. An
 * exception raised inside the request step is swallowed and becomes a response with code "01" and
 * message "Process failed", so callers check ResponseCode rather than catching.
 */
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationSessionDto;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.DatabaseModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Helper;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService
{
    public class ExaminationSessionCoreApiService : IExaminationSessionCoreApiService
    {
        /// <summary>
        /// Supplies the settings whose ApiBaseUrl prefixes every request; each method asks for them
        /// again rather than caching them.
        /// </summary>
        private readonly IAppSettingGeneratorService _appsettingGenerator;
        /// <summary>
        /// Source of the JWT sent with each request; it is read on every call, so a token stored
        /// after construction is used by the next request.
        /// </summary>
        private readonly ISecureStorageService _secureStorage;
        /// <summary>
        /// Created here rather than injected, and shared by all five methods for sending requests.
        /// </summary>
        private HttpClientHelper _httpClient = new HttpClientHelper();

        public ExaminationSessionCoreApiService(IAppSettingGeneratorService appsettingGenerator,
            ISecureStorageService secureStorage)
        {
            _appsettingGenerator = appsettingGenerator;
            _secureStorage = secureStorage;
        }

        public async Task<GetAllExaminationSessionResponseDto> GetAll()
        {
            // Built before the try so the catch has an object to stamp with the failure code; on
            // success the deserialized body replaces it entirely.
            var response = new GetAllExaminationSessionResponseDto();
            // Called outside the try, so an exception from settings generation is not turned into
            // code "01" and reaches the caller instead.
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();

            try
            {
                // Read inside the try, so a storage failure ends as the "01" failure response.
                string token = await _secureStorage.Get(ClientConstants.ClientSecureKeys.CoreApiJwtToken);

                // GET with JSON as both accept and send format; no Request body is set because
                // this endpoint takes no input.
                var request = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Get,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/ExaminationSession/GetAll",
                    jwtToken = token
                };

                string apiResponseBody = await _httpClient.MakeHTTPRequest(request);

                // ResponseCode and ResponseMessage come entirely from the server's JSON; this
                // method sets no success code of its own.
                response = JsonConvert.DeserializeObject<GetAllExaminationSessionResponseDto>(apiResponseBody);
            }
            catch (Exception ex)
            {
                // Covers any exception after settings generation, whether from storage, transport
                // or JSON parsing. The code is fixed at "01" and the exception's details are not
                // kept.
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }

            return response;
        }

        public async Task<GetSingleExaminationSessionResponseDto> Get(IDPayload input)
        {
            var response = new GetSingleExaminationSessionResponseDto();
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            // Serialized before the try, so a serialization exception also escapes to the caller
            // rather than producing "01".
            string jsonPayload = JsonConvert.SerializeObject(input);

            try
            {
                string token = await _secureStorage.Get(ClientConstants.ClientSecureKeys.CoreApiJwtToken);

                // A lookup by id is sent as a POST with the IDPayload JSON as its body, not as a
                // query string.
                var request = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/ExaminationSession/Get",
                    jwtToken = token,
                    Request = jsonPayload
                };

                string apiResponseBody = await _httpClient.MakeHTTPRequest(request);

                response = JsonConvert.DeserializeObject<GetSingleExaminationSessionResponseDto>(apiResponseBody);
            }
            catch (Exception ex)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }

            return response;
        }

        public async Task<DeleteExaminationSessionResponseDto> Delete(IDPayload input)
        {
            var response = new DeleteExaminationSessionResponseDto();
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            string jsonPayload = JsonConvert.SerializeObject(input);

            try
            {
                string token = await _secureStorage.Get(ClientConstants.ClientSecureKeys.CoreApiJwtToken);

                // Same shape as Get: the id travels in the POST body, and only the path differs.
                var request = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/ExaminationSession/Delete",
                    jwtToken = token,
                    Request = jsonPayload
                };

                string apiResponseBody = await _httpClient.MakeHTTPRequest(request);

                // The result reports only what the server returned; nothing here checks that a
                // session was actually removed.
                response = JsonConvert.DeserializeObject<DeleteExaminationSessionResponseDto>(apiResponseBody);
            }
            catch (Exception ex)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }

            return response;
        }

        public async Task<AddExaminationSessionResponseDto> Add(ExaminationSession input)
        {
            var response = new AddExaminationSessionResponseDto();
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            // The whole ExaminationSession is serialized, so every property Json.NET can write
            // goes into the body.
            string jsonPayload = JsonConvert.SerializeObject(input);

            try
            {
                string token = await _secureStorage.Get(ClientConstants.ClientSecureKeys.CoreApiJwtToken);

                var request = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/ExaminationSession/Add",
                    jwtToken = token,
                    Request = jsonPayload
                };

                string apiResponseBody = await _httpClient.MakeHTTPRequest(request);

                response = JsonConvert.DeserializeObject<AddExaminationSessionResponseDto>(apiResponseBody);
            }
            catch (Exception ex)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }

            return response;
        }

        public async Task<UpdateExaminationSessionResponseDto> Update(ExaminationSession input)
        {
            var response = new UpdateExaminationSessionResponseDto();
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            // Serialized outside the try, as in Add, so a failure here reaches the caller.
            string jsonPayload = JsonConvert.SerializeObject(input);

            try
            {
                string token = await _secureStorage.Get(ClientConstants.ClientSecureKeys.CoreApiJwtToken);

                // Uses the same entity type and POST shape as Add, so the server tells the two
                // operations apart only by route.
                var request = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/ExaminationSession/Update",
                    jwtToken = token,
                    Request = jsonPayload
                };

                string apiResponseBody = await _httpClient.MakeHTTPRequest(request);

                response = JsonConvert.DeserializeObject<UpdateExaminationSessionResponseDto>(apiResponseBody);
            }
            catch (Exception ex)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }

            return response;
        }
    }
}
