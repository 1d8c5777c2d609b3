/*
 * Sends comment create, read, update and delete calls to the core API, one method per endpoint,
 * and returns the reply as a typed DTO. Every method follows the same order: generate settings,
 * serialize the input where there is one, read the JWT from secure storage, fill an
 * HttpClientRequestViewModel, send it through the shared HttpClientHelper, and deserialize the
 * reply body. The five methods keep no state between calls except the injected services and that
 * one helper instance. Base URL and token are fetched again on every call, so changes to either
 * take effect on the next request.
 */
using GalneZo.Client.ClientConstants;
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.CommunityPostCommentDtos;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.CommunityPostCommentServiceModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService
{
    /// <summary>
    /// Comment create, read, update and delete calls against the core API. Failure handling matches
    /// CompetitionApiService: "01"/"Process failed" for anything thrown inside the try, otherwise
    /// whatever the server returned.
    /// </summary>
    public class ComunityPostCommentCoreApiService : IComunityPostCommentCoreApiService
    {
        /// <summary>
        /// Queried for the base URL at the start of every method, never cached.
        /// </summary>
        private readonly IAppSettingGeneratorService _appsettingGenerator;
        /// <summary>
        /// Holds the core API JWT under ClientSecureKeys.CoreApiJwtToken, which every request reads
        /// before sending.
        /// </summary>
        private readonly ISecureStorageService _secureStorage;
        /// <summary>
        /// Created once per service instance and used by all five methods, so concurrent calls on
        /// one instance go through the same helper object.
        /// </summary>
        private HttpClientHelper _httpClient = new HttpClientHelper();
        private readonly FormMultitypeFileTypes formFileTypes = new FormMultitypeFileTypes();

        /// <summary>
        /// Stores only the two injected services and does no I/O, so construction cannot fail on
        /// missing settings or a missing token.
        /// </summary>
        public ComunityPostCommentCoreApiService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage)
        {
            _appsettingGenerator = appsettingGenerator;
            _secureStorage = secureStorage;
        }
        /// <summary>
        /// Posts the new comment as JSON. The returned DTO carries the server's result codes.
        /// </summary>
        public async Task<AddCommunityPostCommentResponseDto> Add(AddCommunityPostCommentRequestModel input)
        {
            // The catch block writes ResponseCode and ResponseMessage into this instance, so it is
            // what the caller sees when the request or the parsing throws.
            var response = new AddCommunityPostCommentResponseDto();
            // Runs outside the try, so an exception from settings generation reaches the caller
            // instead of becoming "01".
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            // Fresh constant holders are built on each call; only their Post, Get and
            // applicationJson members are read.
            HttpClientRequestTypes httpClientCallFormatType = new HttpClientRequestTypes();
            HttpClientCallFormats httpClientCallFormat = new HttpClientCallFormats();

            // Serialization runs outside the try, so an exception here propagates instead of
            // producing "01".
            string jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                // A failure reading the token is caught below and reported as "01".
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

                // Accept and send types are both JSON, and the serialized model travels as the
                // Request body.
                var request = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = httpClientCallFormatType.Post,
                    HttpClientRequestAcceptTypeId = httpClientCallFormat.applicationJson,
                    HttpClientRequestSendTypeId = httpClientCallFormat.applicationJson,
                    PathUrl = "/api/ComunityPostComment/Add",
                    jwtToken = jwtToken,
                    Request = jsonPayload,
                };

                string responseBody = await _httpClient.MakeHTTPRequest(request);
                // If the body is empty or the literal null, Newtonsoft returns null here, so the
                // caller receives null rather than a "01" envelope.
                response = JsonConvert.DeserializeObject<AddCommunityPostCommentResponseDto>(responseBody);
            }
            catch (Exception ex)
            {
                // The exception is discarded. Only these two fields are set, and every other
                // property of the pre-built DTO keeps its default value.
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }
            return response;
        }

        /// <summary>
        /// Deletion is requested with a POST that carries the id in the body, not with an HTTP
        /// DELETE.
        /// </summary>
        public async Task<DeleteCommunityPostCommentResponseDto> Delete(IDPayload input)
        {
            // Same structure as Add. The pre-built instance is returned only when something throws
            // inside the try.
            var response = new DeleteCommunityPostCommentResponseDto();
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            HttpClientRequestTypes httpClientCallFormatType = new HttpClientRequestTypes();
            HttpClientCallFormats httpClientCallFormat = new HttpClientCallFormats();

            // The whole IDPayload is serialized, so the server reads the id from the JSON body.
            string jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

                var request = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = httpClientCallFormatType.Post,
                    HttpClientRequestAcceptTypeId = httpClientCallFormat.applicationJson,
                    HttpClientRequestSendTypeId = httpClientCallFormat.applicationJson,
                    PathUrl = "/api/ComunityPostComment/Delete",
                    jwtToken = jwtToken,
                    Request = jsonPayload,
                };

                // The raw reply is deserialized as-is. An error code set by the server is returned
                // to the caller unchanged.
                string responseBody = await _httpClient.MakeHTTPRequest(request);
                response = JsonConvert.DeserializeObject<DeleteCommunityPostCommentResponseDto>(responseBody);
            }
            catch (Exception ex)
            {
                // Covers token, transport and parse failures alike, so a caller cannot tell from
                // the result which step failed.
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }
            return response;
        }

        /// <summary>
        /// Fetches one comment by id, again through a POST body.
        /// </summary>
        public async Task<GetSingleCommunityPostCommentResponeDto> Get(IDPayload input)
        {
            // Note the DTO type name spelling; deserialization below must use this same type.
            var response = new GetSingleCommunityPostCommentResponeDto();
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            HttpClientRequestTypes httpClientCallFormatType = new HttpClientRequestTypes();
            HttpClientCallFormats httpClientCallFormat = new HttpClientCallFormats();

            // As in Delete, the id reaches the server only inside the JSON body.
            string jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                // A null or empty token is still sent. This method does not check it before the
                // request.
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

                var request = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = httpClientCallFormatType.Post,
                    HttpClientRequestAcceptTypeId = httpClientCallFormat.applicationJson,
                    HttpClientRequestSendTypeId = httpClientCallFormat.applicationJson,
                    PathUrl = "/api/ComunityPostComment/Get",
                    jwtToken = jwtToken,
                    Request = jsonPayload,
                };

                string responseBody = await _httpClient.MakeHTTPRequest(request);
                // On success the server's ResponseCode and ResponseMessage replace the pre-built
                // values entirely.
                response = JsonConvert.DeserializeObject<GetSingleCommunityPostCommentResponeDto>(responseBody);
            }
            catch (Exception ex)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }
            return response;
        }

        /// <summary>
        /// Sent as a GET with no body and no paging or post filter. The reply is whatever set of
        /// comments the endpoint returns.
        /// </summary>
        public async Task<GetAllCommunityPostCommentResponeDto> GetAll()
        {
            // No input is serialized, so GenerateAppSetting is the only step that can throw to the
            // caller.
            var response = new GetAllCommunityPostCommentResponeDto();
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            HttpClientRequestTypes httpClientCallFormatType = new HttpClientRequestTypes();
            HttpClientCallFormats httpClientCallFormat = new HttpClientCallFormats();

            try
            {
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

                // Request is left unset, so the GET carries no body even though the send type is
                // still JSON.
                var request = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = httpClientCallFormatType.Get,
                    HttpClientRequestAcceptTypeId = httpClientCallFormat.applicationJson,
                    HttpClientRequestSendTypeId = httpClientCallFormat.applicationJson,
                    PathUrl = "/api/ComunityPostComment/GetAll",
                    jwtToken = jwtToken
                };

                // The call is awaited before deserializing. A failed request never reaches the
                // parse step and goes to the catch.
                string responseBody = await _httpClient.MakeHTTPRequest(request);
                response = JsonConvert.DeserializeObject<GetAllCommunityPostCommentResponeDto>(responseBody);
            }
            catch (Exception ex)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }
            return response;
        }

        /// <summary>
        /// Posts the whole update model as JSON. Nothing on this side checks which fields changed.
        /// </summary>
        public async Task<UpdateCommunityPostCommentResponseDto> Update(UpdateCommunityPostCommentRequestModel input)
        {
            // Same POST pattern as Add, with the update model as the payload.
            var response = new UpdateCommunityPostCommentResponseDto();
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            HttpClientRequestTypes httpClientCallFormatType = new HttpClientRequestTypes();
            HttpClientCallFormats httpClientCallFormat = new HttpClientCallFormats();

            // Every property of the update model is serialized, including ones the caller left at
            // defaults, so the server receives them as values.
            string jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                // Read inside the try, so a storage failure is reported as "01" rather than
                // thrown.
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

                var request = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = httpClientCallFormatType.Post,
                    HttpClientRequestAcceptTypeId = httpClientCallFormat.applicationJson,
                    HttpClientRequestSendTypeId = httpClientCallFormat.applicationJson,
                    PathUrl = "/api/ComunityPostComment/Update",
                    jwtToken = jwtToken,
                    Request = jsonPayload,
                };

                string responseBody = await _httpClient.MakeHTTPRequest(request);
                // The reply replaces response only if deserialization succeeds. A parse exception
                // leaves the pre-built instance for the catch.
                response = JsonConvert.DeserializeObject<UpdateCommunityPostCommentResponseDto>(responseBody);
            }
            catch (Exception ex)
            {
                // The "01" and "Process failed" values match every other method here, so callers
                // can use one shared failure check.
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }
            return response;
        }
    }
}
