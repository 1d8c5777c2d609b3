/*
 * Sends examination-question requests from the client to the core API and turns each JSON reply
 * into a typed response object. Every public method follows the same path: it reads the API base
 * URL from generated app settings, fetches the stored core-API JWT, describes the call in an
 * HttpClientRequestViewModel, hands it to the shared HttpClientHelper, and deserializes the
 * returned string with Newtonsoft.Json. GetAll is a GET. Get and Delete post an IDPayload as a
 * JSON body. Add, Update and AddWithAnswers post multipart form data built from their input model.
 * Exceptions raised while fetching the token, sending, or deserializing are caught and returned as
 * a response with code "01" rather than thrown.
 */
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationQuestionDtos;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationQuestionServiceModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalneZo.Client.ClientConstants;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService
{
    /// <summary>
    /// Both dependencies arrive through the primary constructor. The methods need no call order
    /// among themselves, because each one loads its own settings and token before sending.
    /// </summary>
    public class ExaminationQuestionCoreApiService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage) : IExaminationQuestionCoreApiService
    {
        /// <summary>
        /// Source of the ApiBaseUrl that every request uses as its base address.
        /// </summary>
        private readonly IAppSettingGeneratorService _appsettingGenerator = appsettingGenerator;
        /// <summary>
        /// Holds the JWT that is read under ClientSecureKeys.CoreApiJwtToken before each request.
        /// </summary>
        private readonly ISecureStorageService _secureStorage = secureStorage;
        /// <summary>
        /// One helper is created with the service and shared by all six methods for every request
        /// they make.
        /// </summary>
        private HttpClientHelper _httpClient = new HttpClientHelper();
        /// <summary>
        /// Supplies the content type ids that tell the helper whether a multipart part is sent as
        /// text or as a byte array.
        /// </summary>
        private readonly FormMultitypeFileTypes formFileTypes = new FormMultitypeFileTypes();

        /// <summary>
        /// Fetches the full question list with a GET and no request body, so unlike the other
        /// methods nothing is serialized here.
        /// </summary>
        public async Task<GetAllExmanitnationQuestionResponseDto> GetAll()
        {
            // Created before the try so the catch block has an object to mark as failed; on
            // success it is replaced by the deserialized reply.
            GetAllExmanitnationQuestionResponseDto response = new GetAllExmanitnationQuestionResponseDto();
            // Runs outside the try block, so an exception from settings generation reaches the
            // caller instead of producing a "01" response.
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            try
            {
                // The token is read on every call rather than cached in a field, so a token stored
                // after this service was created is used by the next request.
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
                HttpClientRequestViewModel request = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Get,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/ExaminationQuestion/GetAll",
                    jwtToken = jwtToken,
                };
                // The helper returns the raw response body as a string; any exception it throws
                // lands in the catch below.
                var responseResult = await _httpClient.MakeHTTPRequest(request);

                // Deserialization is the last step in the try, so if it throws, the assignment
                // never happens and the catch works on the empty object created above.
                response = JsonConvert.DeserializeObject<GetAllExmanitnationQuestionResponseDto>(responseResult);

            }
            catch (Exception)
            {
                // Every exception type is handled the same way: the reply carries code "01" and a
                // generic message, and the exception details are discarded.
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }

            // The return type alone does not show whether the call failed; callers have to inspect
            // ResponseCode and ResponseMessage on the returned object.
            return response;
        }
        /// <summary>
        /// Reads one question by sending the IDPayload as the JSON body of a POST, not as part of
        /// the path or query string.
        /// </summary>
        public async Task<GetSingleExmanitnationQuestionResponseDto> Get(IDPayload input)
        {
            GetSingleExmanitnationQuestionResponseDto response = new GetSingleExmanitnationQuestionResponseDto();
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            // Serialized before the try, so an exception during serialization is not turned into a
            // "01" response but propagates to the caller.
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
                    PathUrl = "/api/ExaminationQuestion/Get",
                    jwtToken = jwtToken,
                    Request = jsonPayload
                };

                // The helper call is the same as in GetAll, but Request is set here, so the JSON
                // body travels with the POST.
                var responseResult = await _httpClient.MakeHTTPRequest(request);

                response = JsonConvert.DeserializeObject<GetSingleExmanitnationQuestionResponseDto>(responseResult);

            }
            catch (Exception)
            {
                // Failure handling matches GetAll; apart from these two fields, the returned
                // object keeps its default values.
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }

            return response;
        }
        /// <summary>
        /// Posts the same IDPayload shape as Get; only the path and the response type differ.
        /// </summary>
        public async Task<DeleteExmanitnationQuestionResponseDto> Delete(IDPayload input)
        {
            DeleteExmanitnationQuestionResponseDto response = new DeleteExmanitnationQuestionResponseDto();
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            // Serialized outside the try for the same reason as in Get, so a serialization
            // exception escapes to the caller.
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
                    PathUrl = "/api/ExaminationQuestion/Delete",
                    jwtToken = jwtToken,
                    Request = jsonPayload
                };

                var responseResult = await _httpClient.MakeHTTPRequest(request);

                // The outcome of the delete is whatever the server's JSON reports; this method
                // adds no check of its own.
                response = JsonConvert.DeserializeObject<DeleteExmanitnationQuestionResponseDto>(responseResult);

            }
            catch (Exception)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }

            return response;
        }
        /// <summary>
        /// Creates a question by posting multipart form data. The send type is switched to
        /// multipartFormData, while the accept type stays JSON for the reply.
        /// </summary>
        public async Task<AddExmanitnationQuestionResponseDto> Add(ExaminationQuestionAPIRequestModel input)
        {
            AddExmanitnationQuestionResponseDto response = new AddExmanitnationQuestionResponseDto();
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            // The whole input is also serialized and placed in Request alongside the multipart
            // parts, so the helper receives the same data in both forms.
            var jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

                HttpClientRequestViewModel request = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().multipartFormData,
                    PathUrl = "/api/ExaminationQuestion/Add",
                    jwtToken = jwtToken,
                    Request = jsonPayload,
                    MultipartPair = new List<HttpClientMultipartPair>()
                    {
                        new HttpClientMultipartPair
                        {
                            // Five text parts carry Question, Answer, ExamTime, ExaminationId and
                            // QuestionTypeId, all tagged with the string type id. The last part
                            // carries the image as a byte array and sets FileName rather than
                            // FormName.
                            FormName = "Question",
                            FormContent = input.Question,
                            FormContentTypeId = formFileTypes.StringTypeId,
                        },
                        new HttpClientMultipartPair
                        {
                            FormName = "Answer",
                            FormContent = input.Answer,
                            FormContentTypeId = formFileTypes.StringTypeId,
                        },
                        new HttpClientMultipartPair
                        {
                            FormName = "ExamTime",
                            FormContent = input.ExamTime,
                            FormContentTypeId = formFileTypes.StringTypeId,
                        },
                        new HttpClientMultipartPair
                        {
                            FormName = "ExaminationId",
                            FormContent = input.ExaminationId,
                            FormContentTypeId = formFileTypes.StringTypeId,
                        },
                        new HttpClientMultipartPair
                        {
                            FormName = "QuestionTypeId",
                            FormContent = input.QuestionTypeId,
                            FormContentTypeId = formFileTypes.StringTypeId,
                        },
                        new HttpClientMultipartPair
                        {
                            FileName = "ImageFile",
                            FormContent = input.ImageFile,
                            FormContentTypeId = formFileTypes.ByteArrayTypeId,
                        },
                    }
                };

                // Same helper entry point as the JSON-only methods; here the request carries both
                // the multipart list and the serialized Request.
                var responseResult = await _httpClient.MakeHTTPRequest(request);

                response = JsonConvert.DeserializeObject<AddExmanitnationQuestionResponseDto>(responseResult);
            }
            catch (Exception)
            {
                // A failure anywhere after settings generation and serialization, including
                // building the part list, ends here with code "01".
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }

            return response;
        }
        /// <summary>
        /// Updates a question using Add's multipart layout plus an extra Id part that carries
        /// input.Id.
        /// </summary>
        public async Task<UpdateExmanitnationQuestionResponseDto> Update(ExaminationQuestionAPIRequestUpdateModel input)
        {
            UpdateExmanitnationQuestionResponseDto response = new UpdateExmanitnationQuestionResponseDto();
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            // As in Add, the full model is serialized into Request in addition to being split into
            // form parts.
            var jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

                HttpClientRequestViewModel request = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().multipartFormData,
                    PathUrl = "/api/ExaminationQuestion/Update",
                    jwtToken = jwtToken,
                    Request = jsonPayload,
                    MultipartPair = new List<HttpClientMultipartPair>()
                    {
                        new HttpClientMultipartPair
                        {
                            // Seven parts here: Question, then the extra Id, then the remaining
                            // four text fields from Add, and finally the ImageFile byte-array
                            // part, which again uses FileName instead of FormName.
                            FormName = "Question",
                            FormContent = input.Question,
                            FormContentTypeId = formFileTypes.StringTypeId,
                        },
                        new HttpClientMultipartPair
                        {
                            FormName = "Id",
                            FormContent = input.Id,
                            FormContentTypeId = formFileTypes.StringTypeId,
                        },
                        new HttpClientMultipartPair
                        {
                            FormName = "Answer",
                            FormContent = input.Answer,
                            FormContentTypeId = formFileTypes.StringTypeId,
                        },
                        new HttpClientMultipartPair
                        {
                            FormName = "ExamTime",
                            FormContent = input.ExamTime,
                            FormContentTypeId = formFileTypes.StringTypeId,
                        },
                        new HttpClientMultipartPair
                        {
                            FormName = "ExaminationId",
                            FormContent = input.ExaminationId,
                            FormContentTypeId = formFileTypes.StringTypeId,
                        },
                        new HttpClientMultipartPair
                        {
                            FormName = "QuestionTypeId",
                            FormContent = input.QuestionTypeId,
                            FormContentTypeId = formFileTypes.StringTypeId,
                        },
                        new HttpClientMultipartPair
                        {
                            FileName = "ImageFile",
                            FormContent = input.ImageFile,
                            FormContentTypeId = formFileTypes.ByteArrayTypeId,
                        },
                    }
                };
                // The helper receives the multipart list and the JSON body exactly as it does in
                // Add; only the path and the Id part differ.
                var responseResult = await _httpClient.MakeHTTPRequest(request);

                // On success the reply replaces the default object, so fields the server leaves
                // out keep the deserializer's defaults.
                response = JsonConvert.DeserializeObject<UpdateExmanitnationQuestionResponseDto>(responseResult);
            }
            catch (Exception)
            {
                // Same catch-all mapping as the other methods: code "01" and "Process failed",
                // with no detail from the exception.
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }

            return response;
        }
        /// <summary>
        /// Adds a question together with several answers. It uses Add's multipart layout with one
        /// extra Answers part and returns the with-answers response type.
        /// </summary>
        public async Task<AddExmanitnationQuestionWithAnswerResponseDto> AddWithAnswers(ExaminationQuestionWithMultipleAnswersAPIRequestModel input)
        {
            AddExmanitnationQuestionWithAnswerResponseDto response = new AddExmanitnationQuestionWithAnswerResponseDto();
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            // Serialized before the try, like every method that sends a body, so exceptions here
            // are not caught.
            var jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                // Read fresh on each call, so this endpoint always uses whatever token is
                // currently stored under the core-API key.
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

                HttpClientRequestViewModel request = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().multipartFormData,
                    PathUrl = "/api/ExaminationQuestion/AddWithAnswers",
                    jwtToken = jwtToken,
                    Request = jsonPayload,
                    MultipartPair = new List<HttpClientMultipartPair>()
                    {
                        new HttpClientMultipartPair
                        {
                            // Both Answer and Answers are sent as string-typed parts placed next
                            // to each other, followed by the timing, exam and type fields and then
                            // the image bytes.
                            FormName = "Question",
                            FormContent = input.Question,
                            FormContentTypeId = formFileTypes.StringTypeId,
                        },
                        new HttpClientMultipartPair
                        {
                            FormName = "Answer",
                            FormContent = input.Answer,
                            FormContentTypeId = formFileTypes.StringTypeId,
                        },
                        new HttpClientMultipartPair
                        {
                            FormName = "Answers",
                            FormContent = input.Answers,
                            FormContentTypeId = formFileTypes.StringTypeId,
                        },
                        new HttpClientMultipartPair
                        {
                            FormName = "ExamTime",
                            FormContent = input.ExamTime,
                            FormContentTypeId = formFileTypes.StringTypeId,
                        },
                        new HttpClientMultipartPair
                        {
                            FormName = "ExaminationId",
                            FormContent = input.ExaminationId,
                            FormContentTypeId = formFileTypes.StringTypeId,
                        },
                        new HttpClientMultipartPair
                        {
                            FormName = "QuestionTypeId",
                            FormContent = input.QuestionTypeId,
                            FormContentTypeId = formFileTypes.StringTypeId,
                        },
                        new HttpClientMultipartPair
                        {
                            FileName = "ImageFile",
                            FormContent = input.ImageFile,
                            FormContentTypeId = formFileTypes.ByteArrayTypeId,
                        },
                    }
                };

                // Sent through the same shared helper instance as every other method in this
                // service.
                var responseResult = await _httpClient.MakeHTTPRequest(request);

                // The reply is mapped to the with-answers response type rather than Add's response
                // type, even though the request layout is nearly the same.
                response = JsonConvert.DeserializeObject<AddExmanitnationQuestionWithAnswerResponseDto>(responseResult);
            }
            catch (Exception)
            {
                // Any exception from the token read, the request or deserialization leaves the
                // default object marked with "01".
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }

            // Returns either the server's deserialized reply or the locally marked failure object;
            // it never returns the exception itself.
            return response;
        }
    }
}
