/*
 * Wraps the core API's examinee result endpoints (list, get one, add, update, delete) in typed
 * calls. Each method follows the same sequence: create an empty response DTO, read the app
 * settings, serialise the input where there is one, read the stored JWT token, send a JSON request
 * and deserialise the reply into that method's DTO. Only the list call uses GET; the rest POST
 * their JSON payload. If the request or parsing throws, the method returns the DTO it created
 * first, filled with code "01" and a fixed message, so callers get an object to inspect instead of
 * an exception.
 */
using GalneZo.Client.ClientConstants;
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExamineeResultDto;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.DatabaseModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService
{
    public class ExamineeResultCoreApiService : IExamineeResultCoreApiService
    {
        private readonly IAppSettingGeneratorService _appsettingGenerator;
        /// <summary>
        /// Source of the core API JWT token, which is read again before every request.
        /// </summary>
        private readonly ISecureStorageService _secureStorage;

        /// <summary>
        /// Shared by all five methods of this instance.
        /// </summary>
        private HttpClientHelper _httpClient = new HttpClientHelper();

        public ExamineeResultCoreApiService(IAppSettingGeneratorService appsettingGenerator,
            ISecureStorageService secureStorage)
        {
            _appsettingGenerator = appsettingGenerator;
            _secureStorage = secureStorage;
        }

        public async Task<GetAllExamineeResultResponseDto> GetAll()
        {
            // Created before the try so the catch block has an object to write the failure code
            // into. When the call fails, this instance is the one returned.
            GetAllExamineeResultResponseDto? response = new GetAllExamineeResultResponseDto();

            // This runs outside the try, so an exception from reading settings reaches the caller
            // rather than becoming a "01" response.
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();

            try
            {
                // The token is read on each call, so a token stored after this service was built
                // is still picked up.
                string? jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

                HttpClientRequestViewModel requestViewModel = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Get,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/ExamineeResult/GetAll",
                    jwtToken = jwtToken,
                };
                string responseString = await _httpClient.MakeHTTPRequest(requestViewModel);
                // The parsed DTO replaces the pre-built one only if deserialisation finishes. An
                // exception thrown during parsing leaves the original instance for the catch block
                // to fill in.
                response = JsonConvert.DeserializeObject<GetAllExamineeResultResponseDto>(responseString);
            }
            catch (Exception)
            {
                // Every exception is handled the same way here, and its details are not kept in
                // the response.
                response!.ResponseCode = "01";
                response!.ResponseMessage = "Process failed";
            }

            return response!;
        }

        /// <summary>
        /// Looks up one examinee result by the ID in the payload. It sends a POST request rather
        /// than a GET.
        /// </summary>
        public async Task<GetSingleExamineeResultResponseDto> Get(IDPayload input)
        {
            GetSingleExamineeResultResponseDto? response = new GetSingleExamineeResultResponseDto();

            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();

            // Serialising happens before the try, so a failure here propagates to the caller
            // instead of producing the "01" response.
            string jsonPayload = JsonConvert.SerializeObject(input);

            try
            {
                string? jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

                HttpClientRequestViewModel requestViewModel = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/ExamineeResult/Get",
                    jwtToken = jwtToken,
                    Request = jsonPayload
                };

                // The JSON body goes through the Request property; the other header values match
                // the ones used in GetAll.
                string responseString = await _httpClient.MakeHTTPRequest(requestViewModel);
                response = JsonConvert.DeserializeObject<GetSingleExamineeResultResponseDto>(responseString);
            }
            catch (Exception)
            {
                response!.ResponseCode = "01";
                response!.ResponseMessage = "Process failed";
            }

            return response!;
        }

        /// <summary>
        /// Removes the result with the given ID through a POST to the Delete path. The reply is
        /// read as the delete-specific DTO.
        /// </summary>
        public async Task<DeleteExamineeResultResponseDto> Delete(IDPayload input)
        {
            DeleteExamineeResultResponseDto? response = new DeleteExamineeResultResponseDto();

            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();

            string jsonPayload = JsonConvert.SerializeObject(input);

            try
            {
                string? jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

                // The request uses the Post type even though this is a delete.
                HttpClientRequestViewModel requestViewModel = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/ExamineeResult/Delete",
                    jwtToken = jwtToken,
                    Request = jsonPayload
                };

                string responseString = await _httpClient.MakeHTTPRequest(requestViewModel);
                response = JsonConvert.DeserializeObject<DeleteExamineeResultResponseDto>(responseString);
            }
            catch (Exception)
            {
                response!.ResponseCode = "01";
                response!.ResponseMessage = "Process failed";
            }

            return response!;
        }

        /// <summary>
        /// Serialises the whole ExamineeResult entity as the request body for the Add endpoint.
        /// </summary>
        public async Task<AddExamineeResultResponseDto> Add(ExamineeResult input)
        {
            AddExamineeResultResponseDto? response = new AddExamineeResultResponseDto();

            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();

            string jsonPayload = JsonConvert.SerializeObject(input);

            try
            {
                string? jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

                HttpClientRequestViewModel requestViewModel = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/ExamineeResult/Add",
                    jwtToken = jwtToken,
                    Request = jsonPayload
                };

                string responseString = await _httpClient.MakeHTTPRequest(requestViewModel);
                response = JsonConvert.DeserializeObject<AddExamineeResultResponseDto>(responseString);
            }
            catch (Exception)
            {
                response!.ResponseCode = "01";
                response!.ResponseMessage = "Process failed";
            }

            return response!;
        }

        /// <summary>
        /// Sends the whole entity to the Update endpoint, built the same way as Add apart from the
        /// path and the response DTO.
        /// </summary>
        public async Task<UpdateExamineeResultResponseDto> Update(ExamineeResult input)
        {
            UpdateExamineeResultResponseDto? response = new UpdateExamineeResultResponseDto();

            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();

            string jsonPayload = JsonConvert.SerializeObject(input);

            try
            {
                string? jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

                HttpClientRequestViewModel requestViewModel = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/ExamineeResult/Update",
                    jwtToken = jwtToken,
                    Request = jsonPayload
                };

                string responseString = await _httpClient.MakeHTTPRequest(requestViewModel);
                response = JsonConvert.DeserializeObject<UpdateExamineeResultResponseDto>(responseString);
            }
            catch (Exception)
            {
                response!.ResponseCode = "01";
                response!.ResponseMessage = "Process failed";
            }

            return response!;
        }
    }
}
