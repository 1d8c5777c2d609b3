/*
 * Calls the remote API's examination endpoints, reading ApiBaseUrl from generated settings and a
 * JWT from secure storage for each request. Each request is an HttpClientRequestViewModel sent
 * through a per-instance HttpClientHelper, and the JSON reply is deserialized into a response
 * type. Add, Delete, Get and Update POST their input as JSON, while GetAll and GetStats use GET,
 * and GetAll can narrow results by examination body through a query string. In the DTO-returning
 * methods, a reply that deserializes to null is turned into an exception, so it ends as code "01"
 * like other failures. GetStats instead returns the bare stats model, or null on any failure.
 */
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationDto;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationControllerServiceModels;
using GalneZo.Client.Helper;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService
{
    public class ExaminationsCoreApiService : IExaminationsCoreApiService
    {
        /// <summary>
        /// Gives the settings object whose ApiBaseUrl is the base of every request; it is
        /// regenerated on each call.
        /// </summary>
        private readonly IAppSettingGeneratorService _appsettingGenerator;
        /// <summary>
        /// Holds the JWT read on every call, so a token stored later is picked up by the next
        /// request.
        /// </summary>
        private readonly ISecureStorageService _secureStorage;
        /// <summary>
        /// Created here rather than injected, and shared by all methods of this instance.
        /// </summary>
        private HttpClientHelper _httpClient = new HttpClientHelper();

        public ExaminationsCoreApiService(IAppSettingGeneratorService appsettingGenerator,
            ISecureStorageService secureStorage)
        {
            _appsettingGenerator = appsettingGenerator;
            _secureStorage = secureStorage;
        }

        public async Task<AddExaminationResponseDto> Add(ExaminationAPIAddRequestModel input)
        {
            // Kept outside the try so the catch has an object to set the failure code on; on
            // success it is replaced wholesale.
            var response = new AddExaminationResponseDto();

            // Settings generation and payload serialization run before the try, so their
            // exceptions reach the caller instead of producing "01".
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();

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
                    PathUrl = "/api/Examination/Add",
                    jwtToken = token,
                    Request = jsonPayload
                };

                string apiResponseBody = await _httpClient.MakeHTTPRequest(request);

                // Json.NET yields null for a body such as the JSON literal null. The throw sends
                // that case into the catch, so the caller gets a "01" response instead of a null
                // reference.
                response = JsonConvert.DeserializeObject<AddExaminationResponseDto>(apiResponseBody)
                    ?? throw new JsonSerializationException("Empty response body.");
            }
            catch (Exception ex)
            {
                // Storage, transport and deserialization errors, and the null check above, all
                // produce the same fixed code and message. The exception itself is dropped.
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }

            return response;
        }

        public async Task<DeleteExaminationResponseBody> Delete(IDPayload input)
        {
            var response = new DeleteExaminationResponseBody();

            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();

            string jsonPayload = JsonConvert.SerializeObject(input);

            try
            {
                string token = await _secureStorage.Get(ClientConstants.ClientSecureKeys.CoreApiJwtToken);

                // The id goes in a POST body to the Delete path; the returned
                // DeleteExaminationResponseBody reflects only what the server reports.
                var request = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/Examination/Delete",
                    jwtToken = token,
                    Request = jsonPayload
                };

                string apiResponseBody = await _httpClient.MakeHTTPRequest(request);

                response = JsonConvert.DeserializeObject<DeleteExaminationResponseBody>(apiResponseBody)
                    ?? throw new JsonSerializationException("Empty response body.");
            }
            catch (Exception ex)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }

            return response;
        }

        public async Task<GetSingleExainationResponseDto> Get(IDPayload input)
        {
            var response = new GetSingleExainationResponseDto();

            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();

            string jsonPayload = JsonConvert.SerializeObject(input);

            try
            {
                string token = await _secureStorage.Get(ClientConstants.ClientSecureKeys.CoreApiJwtToken);

                // A single lookup also uses POST with the IDPayload JSON body rather than a GET
                // with the id in the URL.
                var request = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/Examination/Get",
                    jwtToken = token,
                    Request = jsonPayload
                };

                string apiResponseBody = await _httpClient.MakeHTTPRequest(request);

                response = JsonConvert.DeserializeObject<GetSingleExainationResponseDto>(apiResponseBody)
                    ?? throw new JsonSerializationException("Empty response body.");
            }
            catch (Exception ex)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }

            return response;
        }

        public async Task<ExaminationStatsModel?> GetStats()
        {
            // Settings generation is inside the try here too, so any exception from these steps is
            // reported as null rather than thrown.
            try
            {
                ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
                string token = await _secureStorage.Get(ClientConstants.ClientSecureKeys.CoreApiJwtToken);

                var request = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Get,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "api/Examination/Stats",
                    jwtToken = token
                };

                string apiResponseBody = await _httpClient.MakeHTTPRequest(request);
                // Read as the generic BaseResponseDto wrapper, whose Response property carries the
                // stats model.
                var response = JsonConvert.DeserializeObject<Domain.Dtos.ServiceDtos.BaseResponseDto<ExaminationStatsModel>>(apiResponseBody);
                // Only ResponseCode "00" counts as success. A wrapper that deserialized to null,
                // or any other code, gives null; for example, a reply with code "01" returns null
                // even if Response were filled.
                return response?.ResponseCode == "00" ? response.Response : null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// With no argument all examinations are requested; a value asks the server to narrow the
        /// list to that examination body.
        /// </summary>
        public async Task<GetAllExaminationResponseDto> GetAll(long? examinationBodyId = null)
        {
            var response = new GetAllExaminationResponseDto();

            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();

            try
            {
                string token = await _secureStorage.Get(ClientConstants.ClientSecureKeys.CoreApiJwtToken);

                // For example, examinationBodyId 42 gives
                // "api/Examination/GetAll?examinationBodyId=42", and null gives the bare path.
                // Because the id is a long, its text needs no URL escaping.
                string path = examinationBodyId.HasValue
                    ? $"api/Examination/GetAll?examinationBodyId={examinationBodyId.Value}"
                    : "api/Examination/GetAll";

                var request = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Get,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = path,
                    jwtToken = token
                };

                string apiResponseBody = await _httpClient.MakeHTTPRequest(request);

                // The null check turns an empty-object reply into the "01" failure path, matching
                // the other methods.
                response = JsonConvert.DeserializeObject<GetAllExaminationResponseDto>(apiResponseBody)
                    ?? throw new JsonSerializationException("Empty response body.");
            }
            catch (Exception ex)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }

            return response;
        }

        public async Task<UpdateExaminationResponseDto> Update(ExaminationAPIUpdateRequestModel input)
        {
            var response = new UpdateExaminationResponseDto();

            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();

            // The update model is serialized before the try, so a serialization failure escapes to
            // the caller.
            string jsonPayload = JsonConvert.SerializeObject(input);

            try
            {
                string token = await _secureStorage.Get(ClientConstants.ClientSecureKeys.CoreApiJwtToken);

                // Same POST shape as Add, differing only in input type and path.
                var request = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/Examination/Update",
                    jwtToken = token,
                    Request = jsonPayload
                };

                string apiResponseBody = await _httpClient.MakeHTTPRequest(request);

                response = JsonConvert.DeserializeObject<UpdateExaminationResponseDto>(apiResponseBody)
                    ?? throw new JsonSerializationException("Empty response body.");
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
