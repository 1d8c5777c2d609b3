/*
 * Wraps the core API's question-and-answer endpoints: listing all entries, and getting, deleting,
 * adding or updating one. Every method builds app settings and, where there is input, serializes
 * it to JSON. Then, inside a try, it reads the JWT from secure storage, describes the request in
 * an HttpClientRequestViewModel, sends it through the shared HttpClientHelper, and deserializes
 * the reply into the method's own response DTO. Failures inside the try do not throw; they set
 * ResponseCode "01" and ResponseMessage "Process failed" on the DTO created at the start of the
 * method.
 */
using GalneZo.Client.ClientConstants;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.QuestionAnswerDto;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.DatabaseModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using GalneZo.Client.Helper;
using Newtonsoft.Json;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService
{
    public class QuestionAnswerCoreApiService : IQuestionAnswerCoreApiService
    {
        private readonly IAppSettingGeneratorService _appsettingGenerator;
        private readonly ISecureStorageService _secureStorage;
        /// <summary>
        /// One helper instance per service, reused by all five methods.
        /// </summary>
        private HttpClientHelper _httpClient = new HttpClientHelper();

        public QuestionAnswerCoreApiService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage)
        {
            _appsettingGenerator = appsettingGenerator;
            _secureStorage = secureStorage;
        }

        /// <summary>
        /// GetAll is the only method here that sends a GET with no body; the rest POST a JSON
        /// payload.
        /// </summary>
        public async Task<GetAllQuestionAnswerResponseDto> GetAll()
        {
            GetAllQuestionAnswerResponseDto response = new GetAllQuestionAnswerResponseDto();
            // Settings are built outside the try, so a failure here reaches the caller instead of
            // producing a "01" response. The same holds in every method below.
            var appsetting = _appsettingGenerator.GenerateAppSetting();

            try
            {
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

                HttpClientRequestViewModel request = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Get,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/QuestionAnswer/GetAll",
                    jwtToken = jwtToken
                };

                string responseBody = await _httpClient.MakeHTTPRequest(request);
                // A null result is turned into a JsonSerializationException, which the catch below
                // converts into a "01" failure instead of returning null.
                response = JsonConvert.DeserializeObject<GetAllQuestionAnswerResponseDto>(responseBody)
                    ?? throw new JsonSerializationException("Empty response body");
            }
            catch (Exception ex)
            {
                // response is reassigned only after a successful parse, so here it is still the
                // empty DTO created at the start, and only the code and message are filled in.
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }
            return response;
        }

        /// <summary>
        /// The IDPayload is sent as a JSON POST body to /api/QuestionAnswer/Get rather than being
        /// placed in the URL.
        /// </summary>
        public async Task<GetSingleQuestionAnswerResponseDto> Get(IDPayload input)
        {
            GetSingleQuestionAnswerResponseDto response = new GetSingleQuestionAnswerResponseDto();
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            // Serialization happens before the try, so an exception while serializing input
            // reaches the caller. Delete, Add and Update use the same order.
            var jsonPayload = JsonConvert.SerializeObject(input);

            try
            {
                // The token is read on each call, so a token replaced in secure storage is picked
                // up by the next request.
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

                HttpClientRequestViewModel request = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/QuestionAnswer/Get",
                    jwtToken = jwtToken,
                    Request = jsonPayload
                };

                string responseBody = await _httpClient.MakeHTTPRequest(request);
                response = JsonConvert.DeserializeObject<GetSingleQuestionAnswerResponseDto>(responseBody);
            }
            catch (Exception ex)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }
            return response;
        }

        /// <summary>
        /// Deleting is also a POST carrying the IDPayload, not an HTTP DELETE.
        /// </summary>
        public async Task<DeleteQuestionAnswerResponseDto> Delete(IDPayload input)
        {
            DeleteQuestionAnswerResponseDto response = new DeleteQuestionAnswerResponseDto();
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            var jsonPayload = JsonConvert.SerializeObject(input);

            try
            {
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

                HttpClientRequestViewModel request = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/QuestionAnswer/Delete",
                    jwtToken = jwtToken,
                    Request = jsonPayload
                };

                string responseBody = await _httpClient.MakeHTTPRequest(request);
                response = JsonConvert.DeserializeObject<DeleteQuestionAnswerResponseDto>(responseBody);
            }
            catch (Exception ex)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }
            return response;
        }

        /// <summary>
        /// Add and Update both post the whole QuestionAnswer entity as JSON and differ only in path
        /// and response type.
        /// </summary>
        public async Task<AddQuestionAnswerResponseDto> Add(QuestionAnswer input)
        {
            AddQuestionAnswerResponseDto response = new AddQuestionAnswerResponseDto();
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            var jsonPayload = JsonConvert.SerializeObject(input);

            try
            {
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

                HttpClientRequestViewModel request = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/QuestionAnswer/Add",
                    jwtToken = jwtToken,
                    Request = jsonPayload
                };

                // The raw reply is parsed straight into the response DTO. On a successful call,
                // its ResponseCode and ResponseMessage are whatever the server sent.
                string responseBody = await _httpClient.MakeHTTPRequest(request);
                response = JsonConvert.DeserializeObject<AddQuestionAnswerResponseDto>(responseBody);
            }
            catch (Exception ex)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }
            return response;
        }

        public async Task<UpdateQuestionAnswerResponsetDto> Update(QuestionAnswer input)
        {
            UpdateQuestionAnswerResponsetDto response = new UpdateQuestionAnswerResponsetDto();
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            var jsonPayload = JsonConvert.SerializeObject(input);

            try
            {
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

                HttpClientRequestViewModel request = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/QuestionAnswer/Update",
                    jwtToken = jwtToken,
                    Request = jsonPayload
                };

                string responseBody = await _httpClient.MakeHTTPRequest(request);
                response = JsonConvert.DeserializeObject<UpdateQuestionAnswerResponsetDto>(responseBody);
            }
            catch (Exception ex)
            {
                // The catch ignores the exception's details; callers see only code "01" and the
                // fixed message, whatever failed.
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }
            return response;
        }
    }
}
