/*
 * Wraps the core API's ExamineeAnswer endpoints as async client calls that each return a response
 * DTO. Every method follows the same path: it gets app settings, serializes its input to JSON,
 * reads the stored JWT token, fills an HttpClientRequestViewModel with base URL, verb, accept and
 * send types and path, sends it through the shared HttpClientHelper, and deserializes the returned
 * string into its DTO. Get and Delete send a JSON body only. Add, Update and AddMany also attach
 * multipart form parts built from single input fields. Exceptions raised inside the try block come
 * back as a response with code "01" rather than being thrown, so callers check ResponseCode.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExamineeAnswerDtos;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExamineeAnswerControllerServiceModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Client.ClientConstants;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService
{
    public class ExamineeAnswerCoreApiService : IExamineeAnswerCoreApiService
    {
        /// <summary>
        /// One helper instance per service object, used by all six methods for every request it
        /// sends.
        /// </summary>
        private HttpClientHelper _httpClient = new HttpClientHelper();
        /// <summary>
        /// Supplies the content-type ID for multipart parts; every part built in this class uses
        /// StringTypeId.
        /// </summary>
        private readonly FormMultitypeFileTypes formFileTypes = new FormMultitypeFileTypes();
        private readonly IAppSettingGeneratorService _appsettingGenerator;
        private readonly ISecureStorageService _secureStorage;

        /// <summary>
        /// Both dependencies are only stored here. Settings are generated again on each call and
        /// the token is read again on each call, rather than being cached at construction.
        /// </summary>
        public ExamineeAnswerCoreApiService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage)
        {
            _appsettingGenerator = appsettingGenerator;
            _secureStorage = secureStorage;
        }
        
        /// <summary>
        /// Sends a GET with no body to /api/ExamineeAnswer/GetAll. It has no input, so nothing is
        /// serialized before the try block.
        /// </summary>
        public async Task<GetAllExamineeAnswerResponseDto> GetAll()
        {
            var response = new GetAllExamineeAnswerResponseDto();
            // Called outside the try block, so an exception from GenerateAppSetting reaches the
            // caller instead of becoming a "01" response.
            var appsetting = _appsettingGenerator.GenerateAppSetting();

            try
            {
                // Read inside the try block on every call, so a failure to read the token becomes
                // a "01" response. A token that is replaced in storage is used from the next
                // request on.
                string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
                var requestObj = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Get,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/ExamineeAnswer/GetAll",
                    jwtToken = jwtToken,
                };
                
                var apiResponse = await _httpClient.MakeHTTPRequest(requestObj);
                // Replaces the placeholder created above with the deserialized DTO, so the
                // server's own ResponseCode and ResponseMessage reach the caller unchanged.
                response = JsonConvert.DeserializeObject<GetAllExamineeAnswerResponseDto>(apiResponse);
            }
            catch (Exception)
            {
                // Only reached when something in the try block throws. The request, the helper or
                // deserialization may have failed, so the placeholder DTO is returned with these
                // two fields set and its other fields left at their defaults.
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }

            return response;
        }
        
         /// <summary>
         /// Fetches one answer by ID. The IDPayload goes as a JSON body on a POST, not as a query
         /// on a GET, so the server endpoint must accept POST.
         /// </summary>
         public async Task<GetSingleExamineeAnswerResponseDto> Get(IDPayload input)
        {
            var response = new GetSingleExamineeAnswerResponseDto();
            var appsetting = _appsettingGenerator.GenerateAppSetting();

            // Serialized before the try block, so a serialization exception propagates to the
            // caller and is not turned into a "01" response.
            string jsonPayload = Newtonsoft.Json.JsonConvert.SerializeObject(input);

            try
            {
                string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
                var requestObj = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/ExamineeAnswer/Get",
                    jwtToken = jwtToken,
                    Request = jsonPayload
                };

                var apiResponse = await _httpClient.MakeHTTPRequest(requestObj);
                // On success the deserialized object replaces the empty response created at the
                // top.
                response = JsonConvert.DeserializeObject<GetSingleExamineeAnswerResponseDto>(apiResponse);              
            }
            catch (Exception)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }

            return response;
        }
        
        /// <summary>
        /// Same shape as Get, but posts the IDPayload to /api/ExamineeAnswer/Delete and returns the
        /// server's delete result.
        /// </summary>
        public async Task<DeleteExamineeAnswerResponseDto> Delete(IDPayload input)
        {
            var response = new DeleteExamineeAnswerResponseDto();
            var appsetting = _appsettingGenerator.GenerateAppSetting();

            // Serialized before the try block, as in Get, so an exception here is not caught
            // below.
            string jsonPayload = Newtonsoft.Json.JsonConvert.SerializeObject(input);

            try
            {
                string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
                var requestObj = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/ExamineeAnswer/Delete",
                    jwtToken = jwtToken,
                    Request = jsonPayload
                };

                var apiResponse = await _httpClient.MakeHTTPRequest(requestObj);
                response = JsonConvert.DeserializeObject<DeleteExamineeAnswerResponseDto>(apiResponse);              
            }
            catch (Exception)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }

            return response;
        }

        /// <summary>
        /// Sends a new answer as multipart form data. Both the serialized JSON (Request) and four
        /// form parts go to the helper, with the send type set to multipart and the accept type
        /// left as JSON.
        /// </summary>
        public async Task<AddExamineeAnswerReponseDto> Add(ExamineeAnswerApiRequestModel input)
        {
            var response = new AddExamineeAnswerReponseDto();
            var appsetting = _appsettingGenerator.GenerateAppSetting();

            // The JSON string goes into Request even though the send type is multipart. The form
            // parts below carry the individual fields.
            string jsonPayload = Newtonsoft.Json.JsonConvert.SerializeObject(input);

            try
            {
                string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
                var requestObj = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().multipartFormData,
                    PathUrl = "/api/ExamineeAnswer/Add",
                    jwtToken = jwtToken,
                    Request = jsonPayload,
                    MultipartPair = new List<HttpClientMultipartPair>
                    {
                        new HttpClientMultipartPair
                        {
                            // The FormName strings are the field names the endpoint receives.
                            // Renaming a property on the request model leaves them unchanged, but
                            // editing these strings changes what the server sees.
                            FormName = "Answer",
                            FormContent = input.Answer,
                            FormContentTypeId = formFileTypes.StringTypeId
                        },
                        new HttpClientMultipartPair
                        {
                            FormName = "TimeAnswered",
                            FormContent = input.TimeAnswered,
                            FormContentTypeId = formFileTypes.StringTypeId
                        },
                        new HttpClientMultipartPair
                        {
                            FormName = "QuestionId",
                            FormContent = input.QuestionId,
                            FormContentTypeId = formFileTypes.StringTypeId
                        },
                        new HttpClientMultipartPair
                        {
                            FormName = "SessionId",
                            FormContent = input.SessionId,
                            FormContentTypeId = formFileTypes.StringTypeId
                        },
                        
                    }
                };

                // The server replies in JSON, which matches the applicationJson accept type set
                // above.
                var apiResponse = await _httpClient.MakeHTTPRequest(requestObj);
                response = JsonConvert.DeserializeObject<AddExamineeAnswerReponseDto>(apiResponse);              
            }
            catch (Exception)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }

            return response;
        }

        /// <summary>
        /// Same as Add but posts to /api/ExamineeAnswer/Update and sends five parts. The extra "Id"
        /// part tells the endpoint which answer to change and sits between QuestionId and
        /// SessionId.
        /// </summary>
        public async Task<UpdateExamineeAnswerResponseDto> Update(ExamineeAnswerApiUpdateRequestModel input)
        {
            var response = new UpdateExamineeAnswerResponseDto();
            var appsetting = _appsettingGenerator.GenerateAppSetting();

            // As in the other methods, serialization runs outside the try block.
            string jsonPayload = Newtonsoft.Json.JsonConvert.SerializeObject(input);

            try
            {
                string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
                var requestObj = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().multipartFormData,
                    PathUrl = "/api/ExamineeAnswer/Update",
                    jwtToken = jwtToken,
                    Request = jsonPayload,
                    MultipartPair = new List<HttpClientMultipartPair>
                    {
                        new HttpClientMultipartPair
                        {
                            // Answer, TimeAnswered and QuestionId repeat Add's part names, so both
                            // endpoints receive these fields under the same names.
                            FormName = "Answer",
                            FormContent = input.Answer,
                            FormContentTypeId = formFileTypes.StringTypeId
                        },
                        new HttpClientMultipartPair
                        {
                            FormName = "TimeAnswered",
                            FormContent = input.TimeAnswered,
                            FormContentTypeId = formFileTypes.StringTypeId
                        },
                        new HttpClientMultipartPair
                        {
                            FormName = "QuestionId",
                            FormContent = input.QuestionId,
                            FormContentTypeId = formFileTypes.StringTypeId
                        },
                        new HttpClientMultipartPair
                        {
                            FormName = "Id",
                            FormContent = input.Id,
                            FormContentTypeId = formFileTypes.StringTypeId
                        },
                        new HttpClientMultipartPair
                        {
                            FormName = "SessionId",
                            FormContent = input.SessionId,
                            FormContentTypeId = formFileTypes.StringTypeId
                        },
                        
                    }
                };

                // The reply is deserialized into UpdateExamineeAnswerResponseDto. A failure at
                // this step becomes a "01" response like any other in the try block.
                var apiResponse = await _httpClient.MakeHTTPRequest(requestObj);
                response = JsonConvert.DeserializeObject<UpdateExamineeAnswerResponseDto>(apiResponse);              
            }
            catch (Exception)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }

            return response;
        }
        
        /// <summary>
        /// Sends several answers in one request. Unlike Add, it builds a single form part named
        /// "Answers" instead of one part per field.
        /// </summary>
        public async Task<AddMultipleExamineeAnswerResponseDto> AddMany(ExamineeAnswerApiMultipleRequestModel input)
        {
            var response = new AddMultipleExamineeAnswerResponseDto();
            var appsetting = _appsettingGenerator.GenerateAppSetting();

            // The whole multiple-answer model is also serialized into Request, as in Add and
            // Update.
            string jsonPayload = Newtonsoft.Json.JsonConvert.SerializeObject(input);

            try
            {
                string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
                var requestObj = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().multipartFormData,
                    PathUrl = "/api/ExamineeAnswer/AddMany",
                    jwtToken = jwtToken,
                    Request = jsonPayload,
                    MultipartPair = new List<HttpClientMultipartPair>
                    {
                        new HttpClientMultipartPair
                        {
                            // input.Answers is passed as the content of one part and tagged with
                            // StringTypeId, like the single-field parts in Add and Update.
                            FormName = "Answers",
                            FormContent = input.Answers,
                            FormContentTypeId = formFileTypes.StringTypeId
                        },

                    }
                };

                var apiResponse = await _httpClient.MakeHTTPRequest(requestObj);
                // On success the server's AddMultipleExamineeAnswerResponseDto is returned as
                // deserialized.
                response = JsonConvert.DeserializeObject<AddMultipleExamineeAnswerResponseDto>(apiResponse);              
            }
            catch (Exception)
            {
                // Same "01" / "Process failed" marker as the other methods, so callers can handle
                // every failure from this service the same way.
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }

            return response;
        }
     
    }
} 
