/*
 * Calls the core API's examination body endpoints to list, fetch, delete, add and update records.
 * Every method follows one sequence: create an empty response DTO, generate app settings for the
 * base URL, read the stored JWT, describe the call in an HttpClientRequestViewModel, send it
 * through the instance's HttpClientHelper, and replace the empty DTO with the deserialized reply.
 * GetAll sends a GET with no body, Get and Delete POST the serialized IDPayload as JSON, and Add
 * and Update POST multipart form data built from the input's fields. Exceptions raised inside the
 * try blocks come back as a response with code "01" and message "Process failed".
 */
using GalneZo.Client.ClientConstants;
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationBodyDtos;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationBodyServiceModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService
{
    public class ExaminationBodyCoreApiService : IExaminationBodyCoreApiService
    {
        /// <summary>
        /// One helper instance serves every call made through this service object.
        /// </summary>
        private HttpClientHelper _httpClient = new HttpClientHelper();
        /// <summary>
        /// Supplies the content type ids that tell the helper whether a multipart part holds a
        /// string or a byte array.
        /// </summary>
        private readonly FormMultitypeFileTypes formFileTypes = new FormMultitypeFileTypes();
        private readonly IAppSettingGeneratorService _appsettingGenerator;
        private readonly ISecureStorageService _secureStorage;

        public ExaminationBodyCoreApiService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage)
        {
            _appsettingGenerator = appsettingGenerator;
            _secureStorage = secureStorage;
        }

        public async Task<GetAllExaminationBodyResponseDto> GetAll()
        {
            GetAllExaminationBodyResponseDto response = new GetAllExaminationBodyResponseDto();
            // Settings are generated before the try block, so an exception from GenerateAppSetting
            // reaches the caller instead of becoming a "01" response.
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            try
            {
                // The token is read from secure storage on every call and is not cached, so a
                // replaced token is used on the next request.
                string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
                HttpClientRequestViewModel httpRequest = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Get,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/ExaminationBody/GetAll",
                    jwtToken = jwtToken
                };

                string result = await _httpClient.MakeHTTPRequest(httpRequest);
                // On success the reply replaces the pre-built DTO entirely. The "01" values below
                // are set only when something throws; a reply that deserializes without throwing
                // is returned exactly as the server sent it.
                response = JsonConvert.DeserializeObject<GetAllExaminationBodyResponseDto>(result);
            }
            catch (Exception)
            {
                // "01" with "Process failed" is the single failure shape this service produces
                // locally, whether the token read, the request or the JSON parse threw.
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }
            return response;
        }

        public async Task<GetSingleExaminationBodyResponseDto> Get(IDPayload input)
        {
            GetSingleExaminationBodyResponseDto response = new GetSingleExaminationBodyResponseDto();
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            // Serialization runs outside the try block, so an exception thrown while serializing
            // the payload propagates to the caller.
            string jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                // The id travels as the JSON body of a POST, not as a query parameter.
                string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
                HttpClientRequestViewModel httpRequest = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/ExaminationBody/Get",
                    jwtToken = jwtToken,
                    Request = jsonPayload
                };

                string result = await _httpClient.MakeHTTPRequest(httpRequest);
                response = JsonConvert.DeserializeObject<GetSingleExaminationBodyResponseDto>(result);
            }
            catch (Exception)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }
            return response;
        }

        public async Task<DeleteExaminationBodyResponseDto> Delete(IDPayload input)
        {
            DeleteExaminationBodyResponseDto response = new DeleteExaminationBodyResponseDto();
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            // Delete has the same POST-with-JSON-body shape as Get; only the path and the response
            // type differ.
            string jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
                HttpClientRequestViewModel httpRequest = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/ExaminationBody/Delete",
                    jwtToken = jwtToken,
                    Request = jsonPayload
                };

                string result = await _httpClient.MakeHTTPRequest(httpRequest);
                response = JsonConvert.DeserializeObject<DeleteExaminationBodyResponseDto>(result);
            }
            catch (Exception)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }
            return response;
        }

        public async Task<AddExaminationBodyResponseDto> Add(ExaminationBodyAPIRequestModel input)
        {
            AddExaminationBodyResponseDto response = new AddExaminationBodyResponseDto();
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            // Besides the multipart parts, the serialized input is also set as Request.
            string jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
                // The send type is multipart form data while the accept type stays JSON, so the
                // outgoing format differs from the other calls but the reply is handled the same
                // way. The parts are name and description as string parts and the image bytes as a
                // byte-array part.
                HttpClientRequestViewModel httpRequest = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().multipartFormData,
                    PathUrl = "/api/ExaminationBody/Add",
                    jwtToken = jwtToken,
                    Request = jsonPayload,
                    MultipartPair = new List<HttpClientMultipartPair>
                    {
                        new HttpClientMultipartPair{FormName = "Name", FormContent = input.Name, FormContentTypeId = formFileTypes.StringTypeId},
                        new HttpClientMultipartPair{FormName = "Description", FormContent = input.Description, FormContentTypeId = formFileTypes.StringTypeId},
                        new HttpClientMultipartPair{FileName = "ImageFile", FormContent = input.ImageFile, FormContentTypeId = formFileTypes.ByteArrayTypeId}
                    }
                };

                string result = await _httpClient.MakeHTTPRequest(httpRequest);
                response = JsonConvert.DeserializeObject<AddExaminationBodyResponseDto>(result);
            }
            catch (Exception)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }
            return response;
        }

        public async Task<UpdateExaminationBodyResponseDto> Update(UpdateExaminationBodyAPIRequestModel input)
        {
            UpdateExaminationBodyResponseDto response = new UpdateExaminationBodyResponseDto();
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            // As in Add, the serialized input is also set as Request alongside the multipart
            // parts.
            string jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
                // Update builds the same multipart request as Add plus an Id part naming the
                // record to change, giving four parts in all. The Id is declared with the string
                // content type, like the other text fields.
                HttpClientRequestViewModel httpRequest = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().multipartFormData,
                    PathUrl = "/api/ExaminationBody/Update",
                    jwtToken = jwtToken,
                    Request = jsonPayload,
                    MultipartPair = new List<HttpClientMultipartPair>
                    {
                        new HttpClientMultipartPair{FormName = "Name", FormContent = input.Name, FormContentTypeId = formFileTypes.StringTypeId},
                        new HttpClientMultipartPair{FormName = "Id", FormContent = input.Id, FormContentTypeId = formFileTypes.StringTypeId},
                        new HttpClientMultipartPair{FormName = "Description", FormContent = input.Description, FormContentTypeId = formFileTypes.StringTypeId},
                        new HttpClientMultipartPair{FileName = "ImageFile", FormContent = input.ImageFile, FormContentTypeId = formFileTypes.ByteArrayTypeId}
                    }
                };

                string result = await _httpClient.MakeHTTPRequest(httpRequest);
                // The deserialized reply replaces the pre-built DTO here too, so the "01" values
                // below are set only when an exception is thrown.
                response = JsonConvert.DeserializeObject<UpdateExaminationBodyResponseDto>(result);
            }
            catch (Exception)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }
            return response;
        }
    }
}
