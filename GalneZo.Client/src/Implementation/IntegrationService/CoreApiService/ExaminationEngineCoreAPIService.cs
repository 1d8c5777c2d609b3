/*
 * Calls the exam engine endpoints of the core API from the client and returns each reply as a
 * typed DTO. Every public method follows the same steps: it builds app settings for the base URL,
 * reads the core API JWT from secure storage, and serializes its input to JSON where it sends a
 * body. It then passes a request description to the shared HttpClientHelper and deserializes the
 * returned string into the method's response type. Exceptions raised inside the try are caught and
 * turned into a fallback result. Only CheckPracticeAnswer returns null on failure instead of a
 * filled-in DTO.
 */
using GalneZo.Client.ClientConstants;
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos.ProcessService.ExaminationEngine;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExamineeAnswerControllerServiceModels;
using GalneZo.Domain.Models.ServiceModels.ProcessServices.ExaminationEngine;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService;

public class ExaminationEngineCoreAPIService : IExaminationEngineCoreAPIService
{
    /// <summary>
    /// Consulted on every call rather than once in the constructor, so each request uses whatever
    /// base URL GenerateAppSetting returns at that moment.
    /// </summary>
    private readonly IAppSettingGeneratorService _appsettingGenerator;
    /// <summary>
    /// Source of the bearer token, looked up under ClientSecureKeys.CoreApiJwtToken on each call,
    /// so a token stored after this service was created is still picked up.
    /// </summary>
    private readonly ISecureStorageService _secureStorage;
    /// <summary>
    /// A single helper instance created with the service and reused by every method; all requests
    /// from one service instance go through it.
    /// </summary>
    private HttpClientHelper _httpClient = new HttpClientHelper();
    private readonly FormMultitypeFileTypes formFileTypes = new FormMultitypeFileTypes();
    /// <summary>
    /// Both dependencies are only stored here; no network or storage access happens until a method
    /// is called.
    /// </summary>
    public ExaminationEngineCoreAPIService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage)
    {
        _appsettingGenerator = appsettingGenerator;
        _secureStorage = secureStorage;
    }
    /// <summary>
    /// POSTs the IDPayload as JSON to CheckExamEligibility and returns the server's reply as a
    /// CheckEligibilityResponseDto.
    /// </summary>
    public async Task<CheckEligibilityResponseDto> CheckExaminationEligibility(IDPayload input)
    {
        // Created before the try so the catch block has an object to mark as failed; on success it
        // is replaced by the deserialized reply.
        CheckEligibilityResponseDto response = new CheckEligibilityResponseDto();
        // Settings generation and the serialization on the next line sit outside the try, so an
        // exception from either reaches the caller instead of becoming a "01" response.
        ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
        string jsonPayload = JsonConvert.SerializeObject(input);
        try
        {
            // Reading the token happens inside the try, so a storage failure is reported as
            // "Process failed" rather than thrown.
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
            HttpClientRequestViewModel httpClientRequest = new HttpClientRequestViewModel
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = $"/api/ExamEngine/CheckExamEligibility",
                jwtToken = jwtToken,
                Request = jsonPayload
            };
            // Any exception from the helper skips the deserialization and goes straight to the
            // catch.
            string responseBody = await _httpClient.MakeHTTPRequest(httpClientRequest);
            // Whatever this returns becomes the result, including null if the body deserializes to
            // nothing; the catch only handles thrown exceptions.
            response = JsonConvert.DeserializeObject<CheckEligibilityResponseDto>(responseBody);
        }
        catch (Exception)
        {
            // Because deserialization is the last step in the try, the object changed here is
            // always the fresh one from the start of the method, so it carries only these two
            // values.
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }
        return response;
    }
    /// <summary>
    /// Sends a GET with no body. The exam id is optional and travels in the query string only when
    /// it is supplied.
    /// </summary>
    public async Task<CreateSessionResponseDto> CreateSession(long? examinationId = null)
    {
        CreateSessionResponseDto response = new CreateSessionResponseDto();
        ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
        try
        {
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
            // Unlike the POST methods, this request sets no Request payload.
            HttpClientRequestViewModel httpClientRequest = new HttpClientRequestViewModel
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Get,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = examinationId.HasValue 
                    ? $"/api/ExamEngine/StartNewExamination?examinationId={examinationId.Value}"
                    : $"/api/ExamEngine/StartNewExamination",
                jwtToken = jwtToken,
            };
            string responseBody = await _httpClient.MakeHTTPRequest(httpClientRequest);
            response = JsonConvert.DeserializeObject<CreateSessionResponseDto>(responseBody);
        }
        catch (Exception)
        {
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }
        return response;
    }
    /// <summary>
    /// POSTs the IDPayload to EndExamination. Error handling and the fallback response match
    /// CheckExaminationEligibility.
    /// </summary>
    public async Task<EndSessionResponseDto> EndSession(IDPayload input)
    {
        EndSessionResponseDto response = new EndSessionResponseDto();
        ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
        string jsonPayload = JsonConvert.SerializeObject(input);
        try
        {
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
            HttpClientRequestViewModel httpClientRequest = new HttpClientRequestViewModel
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = $"/api/ExamEngine/EndExamination",
                jwtToken = jwtToken,
                Request = jsonPayload
            };
            string responseBody = await _httpClient.MakeHTTPRequest(httpClientRequest);
            response = JsonConvert.DeserializeObject<EndSessionResponseDto>(responseBody);
        }
        catch (Exception)
        {
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }
        return response;
    }
    /// <summary>
    /// Asks MultipleExaminationQuestion for questions using the given IDPayload and returns them in
    /// a GetMultipleQuestionsResponseDto.
    /// </summary>
    public async Task<GetMultipleQuestionsResponseDto> GetMulipleQuestion(IDPayload input)
    {
        GetMultipleQuestionsResponseDto response = new GetMultipleQuestionsResponseDto();
        ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
        string jsonPayload = JsonConvert.SerializeObject(input);
        try
        {
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
            HttpClientRequestViewModel httpClientRequest = new HttpClientRequestViewModel
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = $"/api/ExamEngine/MultipleExaminationQuestion",
                jwtToken = jwtToken,
                Request = jsonPayload
            };
            string responseBody = await _httpClient.MakeHTTPRequest(httpClientRequest);
            response = JsonConvert.DeserializeObject<GetMultipleQuestionsResponseDto>(responseBody);
        }
        catch (Exception)
        {
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }
        return response;
    }
    /// <summary>
    /// Differs from the multiple-question call only in its input type, which is serialized as is,
    /// and in its endpoint, SingleExaminationQuestion.
    /// </summary>
    public async Task<GetSingleQuestionResponseDto> GetSingleQuestion(SingleExaminationApiRequestModel input)
    {
        GetSingleQuestionResponseDto response = new GetSingleQuestionResponseDto();
        ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
        string jsonPayload = JsonConvert.SerializeObject(input);
        try
        {
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
            HttpClientRequestViewModel httpClientRequest = new HttpClientRequestViewModel
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = $"/api/ExamEngine/SingleExaminationQuestion",
                jwtToken = jwtToken,
                Request = jsonPayload
            };
            string responseBody = await _httpClient.MakeHTTPRequest(httpClientRequest);
            response = JsonConvert.DeserializeObject<GetSingleQuestionResponseDto>(responseBody);
        }
        catch (Exception)
        {
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }
        return response;
    }
    /// <summary>
    /// POSTs an ExamineeAnswerApiMultipleRequestModel to SubmitMultipleExaminationAnswer. A failed
    /// call comes back as a response with code "01", not as an exception.
    /// </summary>
    public async Task<SubmitMultipleAnswerResponseDto> SubmitMultipleAnswer(ExamineeAnswerApiMultipleRequestModel input)
    {
        SubmitMultipleAnswerResponseDto response = new SubmitMultipleAnswerResponseDto();
        ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
        string jsonPayload = JsonConvert.SerializeObject(input);
        try
        {
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
            HttpClientRequestViewModel httpClientRequest = new HttpClientRequestViewModel
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = $"/api/ExamEngine/SubmitMultipleExaminationAnswer",
                jwtToken = jwtToken,
                Request = jsonPayload
            };
            string responseBody = await _httpClient.MakeHTTPRequest(httpClientRequest);
            response = JsonConvert.DeserializeObject<SubmitMultipleAnswerResponseDto>(responseBody);
        }
        catch (Exception)
        {
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }
        return response;
    }
    /// <summary>
    /// Single-answer counterpart of SubmitMultipleAnswer. It takes the same
    /// ExamineeAnswerApiRequestModel that CheckPracticeAnswer uses but posts it to
    /// SubmitSingleExaminationAnswer.
    /// </summary>
    public async Task<SubmitSingleAnswerResponseDto> SubmitSingleAnswer(ExamineeAnswerApiRequestModel input)
    {
        SubmitSingleAnswerResponseDto response = new SubmitSingleAnswerResponseDto();
        ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
        string jsonPayload = JsonConvert.SerializeObject(input);
        try
        {
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
            HttpClientRequestViewModel httpClientRequest = new HttpClientRequestViewModel
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = $"/api/ExamEngine/SubmitSingleExaminationAnswer",
                jwtToken = jwtToken,
                Request = jsonPayload
            };
            string responseBody = await _httpClient.MakeHTTPRequest(httpClientRequest);
            response = JsonConvert.DeserializeObject<SubmitSingleAnswerResponseDto>(responseBody);
        }
        catch (Exception)
        {
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }
        return response;
    }
    /// <summary>
    /// Posts an answer to CheckPracticeAnswer and returns the generic BaseResponseDto wrapping a
    /// PracticeCheckModel. Settings, token, serialization and the call all sit inside the try, so
    /// any failure in them yields null and callers must check for null.
    /// </summary>
    public async Task<GalneZo.Domain.Dtos.ServiceDtos.BaseResponseDto<PracticeCheckModel>> CheckPracticeAnswer(ExamineeAnswerApiRequestModel input)
    {
        try
        {
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
            var result = await _httpClient.MakeHTTPRequest(new GalneZo.Domain.ViewModels.HelperViewModels.HttpClientRequestViewModel
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new GalneZo.Domain.ViewModels.HelperViewModels.HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new GalneZo.Domain.ViewModels.HelperViewModels.HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new GalneZo.Domain.ViewModels.HelperViewModels.HttpClientCallFormats().applicationJson,
                PathUrl = "/api/ExamEngine/CheckPracticeAnswer",
                jwtToken = jwtToken,
                Request = Newtonsoft.Json.JsonConvert.SerializeObject(input)
            });
            // Swaps a null body for an empty string so deserialization never receives a null
            // argument, since Newtonsoft rejects null input with an exception.
            if (result == null) result = string.Empty;
            return Newtonsoft.Json.JsonConvert.DeserializeObject<GalneZo.Domain.Dtos.ServiceDtos.BaseResponseDto<PracticeCheckModel>>(result);
        }
        catch (Exception)
        {
            // No failure code or message is set here; null is the only failure signal from this
            // method.
            return null;
        }
    }
    /// <summary>
    /// POSTs the IDPayload to GetSessionResultStatus and returns the reply. Failures are reported
    /// with the same "01" / "Process failed" fallback as the other DTO-returning methods.
    /// </summary>
    public async Task<GetSessionResultStatusResponseDto> GetSessionResultStatus(IDPayload input)
    {
        GetSessionResultStatusResponseDto response = new GetSessionResultStatusResponseDto();
        ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
        string jsonPayload = JsonConvert.SerializeObject(input);
        try
        {
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
            HttpClientRequestViewModel httpClientRequest = new HttpClientRequestViewModel
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = $"/api/ExamEngine/GetSessionResultStatus",
                jwtToken = jwtToken,
                Request = jsonPayload
            };
            string responseBody = await _httpClient.MakeHTTPRequest(httpClientRequest);
            // A reply whose JSON lacks ResponseCode leaves that property at its default in the
            // deserialized DTO, because the fallback values are written only when an exception is
            // caught.
            response = JsonConvert.DeserializeObject<GetSessionResultStatusResponseDto>(responseBody);
        }
        catch (Exception)
        {
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }
        return response;
    }
}
