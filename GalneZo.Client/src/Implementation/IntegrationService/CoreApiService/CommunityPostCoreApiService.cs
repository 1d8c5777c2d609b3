/*
 * Calls the core API's community-post routes: list all, fetch one, delete, add and update. Each
 * method follows the same sequence. It pre-builds an empty response DTO and generates settings,
 * serializing any input before the try. Inside the try it reads the stored JWT, sends JSON through
 * HttpClientHelper, and replaces the pre-built DTO with the parsed reply. Unlike the helper-based
 * services, a caught failure returns the pre-built DTO stamped with code "01" and "Process
 * failed", not null.
 */
using ALTEVEL.Client.Services.Interface.IntegrationServices.ExternalAPIService;
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.IntegrationServices.ExternalAPIService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.CommunityPostDto;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.CommunityPostServiceModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;
using System.Threading.Tasks;


namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService
{
    public class CommunityPostCoreApiService : ICommunityPostCoreApiService
    {
        private readonly IAppSettingGeneratorService _appsettingGenerator;
        private readonly ISecureStorageService _secureStorage;
        private HttpClientHelper _httpClient = new HttpClientHelper();
        public CommunityPostCoreApiService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage)
        {
            _appsettingGenerator = appsettingGenerator;
            _secureStorage = secureStorage;
        }

        /// <summary>
        /// The listing is fetched with a GET that sends no body, so there is no payload to
        /// serialize.
        /// </summary>
        public async Task<GetAllCommunityPostResponseDto> GetAll()
        {
            // This instance is returned only when an exception occurs before the assignment below,
            // which lets the catch block fill in error fields.
            GetAllCommunityPostResponseDto response = new GetAllCommunityPostResponseDto();
            // Settings are generated outside the try, so a failure here propagates to the caller
            // instead of becoming a "01" response.
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            try
            {
                string jwtToken = await _secureStorage.Get(GalneZo.Client.ClientConstants.ClientSecureKeys.CoreApiJwtToken);
                HttpClientRequestViewModel request = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Get,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/ComunityPost/GetAll",
                    jwtToken = jwtToken,
                };
                var responseString = await _httpClient.MakeHTTPRequest(request);
                // A null reply makes JsonConvert throw, which lands in the catch. A literal "null"
                // body deserializes to null and is returned as is.
                response = JsonConvert.DeserializeObject<GetAllCommunityPostResponseDto>(responseString);
            }
            catch (Exception ex)
            {
                // The failure code "01" and message are the only error signal; the exception
                // itself is discarded.
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
                return response;
            }

            return response;
        }

        /// <summary>
        /// The id payload is sent as a JSON POST body rather than in the query string.
        /// </summary>
        public async Task<GetSingleCommunityPostResponseDto> Get(IDPayload input)
        {
            GetSingleCommunityPostResponseDto response = new GetSingleCommunityPostResponseDto();
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            // Serialization happens before the try, so an input the serializer cannot handle
            // throws to the caller. A null input serializes to the text "null" and is still sent.
            string jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                string jwtToken = await _secureStorage.Get(GalneZo.Client.ClientConstants.ClientSecureKeys.CoreApiJwtToken);
                HttpClientRequestViewModel request = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/ComunityPost/Get",
                    jwtToken = jwtToken,
                    Request = jsonPayload
                };
                var responseString = await _httpClient.MakeHTTPRequest(request);
                // On success the reply's own response code and message replace the empty defaults.
                response = JsonConvert.DeserializeObject<GetSingleCommunityPostResponseDto>(responseString);
            }
            catch (Exception ex)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
                return response;
            }

            return response;
        }

        /// <summary>
        /// Deletion uses the same id-payload POST shape as the single fetch and differs only in
        /// route and result type.
        /// </summary>
        public async Task<DeleteCommunityPostResponseDto> Delete(IDPayload input)
        {
            DeleteCommunityPostResponseDto response = new DeleteCommunityPostResponseDto();
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            string jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                // The token is read from secure storage on each call, so a token refreshed
                // elsewhere is picked up without recreating this service.
                string jwtToken = await _secureStorage.Get(GalneZo.Client.ClientConstants.ClientSecureKeys.CoreApiJwtToken);
                HttpClientRequestViewModel request = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/ComunityPost/Delete",
                    jwtToken = jwtToken,
                    Request = jsonPayload
                };
                var responseString = await _httpClient.MakeHTTPRequest(request);
                response = JsonConvert.DeserializeObject<DeleteCommunityPostResponseDto>(responseString);
            }
            catch (Exception ex)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
                return response;
            }

            return response;
        }

        /// <summary>
        /// The add model is sent whole as JSON, and the server's reply decides the result.
        /// </summary>
        public async Task<AddCommunityPostResponseDto> Add(AddCommunityPostRequestModel input)
        {
            AddCommunityPostResponseDto response = new AddCommunityPostResponseDto();
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            string jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                string jwtToken = await _secureStorage.Get(GalneZo.Client.ClientConstants.ClientSecureKeys.CoreApiJwtToken);
                HttpClientRequestViewModel request = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/ComunityPost/Add",
                    jwtToken = jwtToken,
                    Request = jsonPayload
                };
                var responseString = await _httpClient.MakeHTTPRequest(request);
                response = JsonConvert.DeserializeObject<AddCommunityPostResponseDto>(responseString);
            }
            catch (Exception ex)
            {
                // Failure fields are written onto the pre-built instance, which is still in place
                // because the assignment above never completed.
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
                return response;
            }

            return response;
        }

        /// <summary>
        /// The update request travels like Add, by POST with the serialized model, to the update
        /// route.
        /// </summary>
        public async Task<UpdateCommunityPostResponseDto> Update(UpdateCommunityPostRequestModel input)
        {
            UpdateCommunityPostResponseDto response = new UpdateCommunityPostResponseDto();
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            string jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                string jwtToken = await _secureStorage.Get(GalneZo.Client.ClientConstants.ClientSecureKeys.CoreApiJwtToken);
                HttpClientRequestViewModel request = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/ComunityPost/Update",
                    jwtToken = jwtToken,
                    Request = jsonPayload
                };
                var responseString = await _httpClient.MakeHTTPRequest(request);
                // Any HTTP status handling is left to HttpClientHelper; this method parses
                // whatever string it returns.
                response = JsonConvert.DeserializeObject<UpdateCommunityPostResponseDto>(responseString);
            }
            catch (Exception ex)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
                return response;
            }

            return response;
        }
    }
}
