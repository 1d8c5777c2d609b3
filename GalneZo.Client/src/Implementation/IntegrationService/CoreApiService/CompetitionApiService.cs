/*
 * Wraps the competition endpoints of the core API: each public method posts or gets JSON and
 * returns the server's BaseResponseDto, or a failure DTO when the call throws. Every method
 * follows the same sequence: create an empty response, read the app settings, build the request
 * (including the JWT from secure storage), send it through the shared HttpClientHelper, and
 * deserialize the body. The only state shared between calls is the single helper instance held in
 * a field, and no method needs to be called before another. Any exception inside the try block
 * becomes ResponseCode "01" with message "Process failed".
 */
using GalneZo.Client.ClientConstants;
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.DatabaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.CompetionModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService
{
    /// <summary>
    /// Each method returns the server's DTO unchanged. Callers must check ResponseCode to tell a
    /// success from a failure, because a failure is reported as a normal return value rather than
    /// an exception.
    /// </summary>
    public class CompetitionApiService : ICompetitionApiService
    {
        private readonly IAppSettingGeneratorService _appsettingGenerator;
        private readonly ISecureStorageService _secureStorage;
        /// <summary>
        /// This helper is created once per service instance, not injected. Every request made by
        /// this instance goes through the same helper object.
        /// </summary>
        private HttpClientHelper _httpClient = new HttpClientHelper();
        /// <summary>
        /// Both dependencies are only stored here. Settings and the token are fetched on every
        /// request, so a token saved after construction is picked up by the next call.
        /// </summary>
        public CompetitionApiService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage)
        {
            _appsettingGenerator = appsettingGenerator;
            _secureStorage = secureStorage;
        }

        /// <summary>
        /// Posts the ranking request to GetCompetitionRanking and returns the list of rankings from
        /// the server.
        /// </summary>
        public async Task<BaseResponseDto<List<CompetitionRankingResponseModel>>> GetAllCompetitionRanking(CompetitionRankingRequestModel input)
        {
            // This default object is what the catch block fills in and returns. On success it is
            // replaced entirely by the deserialized body.
            var response = new BaseResponseDto<List<CompetitionRankingResponseModel>>();

            // Settings are generated on every call instead of being cached, and ApiBaseUrl becomes
            // the base of the request URL.
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            HttpClientRequestTypes httpClientCallFormatType = new HttpClientRequestTypes();
            HttpClientCallFormats httpClientCallFormat = new HttpClientCallFormats();
            // Serialization runs before the try block, so an exception thrown here reaches the
            // caller instead of becoming the "01" response.
            string jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                // A failure while reading the token is caught below like any other failure.
                // Whatever value is returned is passed through as jwtToken without being checked.
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
                // The call format and both content types are taken from the instances created
                // above. PathUrl is joined with the configured base URL, and the serialized input
                // is sent as the body.
                var request = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = httpClientCallFormatType.Post,
                    HttpClientRequestAcceptTypeId = httpClientCallFormat.applicationJson,
                    HttpClientRequestSendTypeId = httpClientCallFormat.applicationJson,
                    PathUrl = "/api/Competition/GetCompetitionRanking",
                    jwtToken = jwtToken,
                    Request = jsonPayload,
                };

                // The helper's result is treated as the raw response body, and an exception thrown
                // by the helper is handled by the catch block.
                string responseBody = await _httpClient.MakeHTTPRequest(request);
                // The server's ResponseCode, ResponseMessage and data replace the default object
                // as they are. If the body is the JSON literal null, the method returns null
                // instead of a failure DTO.
                response = JsonConvert.DeserializeObject<BaseResponseDto<List<CompetitionRankingResponseModel>>>(responseBody);
            }
            catch (Exception ex)
            {
                // Only the code and message are set here, so the data part of the DTO keeps its
                // default value. A caller checking for "01" sees the same code whether the token
                // lookup, the request or the parsing failed.
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }
            return response;
        }

        /// <summary>
        /// Posts the IDPayload to GetCompetition and returns the single competition the server
        /// sends back.
        /// </summary>
        public async Task<BaseResponseDto<Competition>> GetCompetition(IDPayload input)
        {
            var response = new BaseResponseDto<Competition>();
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            HttpClientRequestTypes httpClientCallFormatType = new HttpClientRequestTypes();
            HttpClientCallFormats httpClientCallFormat = new HttpClientCallFormats();

            // As in the ranking call, this serialization runs outside the try block, so its
            // exceptions are not turned into "01".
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
                    PathUrl = "/api/Competition/GetCompetition",
                    jwtToken = jwtToken,
                    Request = jsonPayload,
                };

                string responseBody = await _httpClient.MakeHTTPRequest(request);
                response = JsonConvert.DeserializeObject<BaseResponseDto<Competition>>(responseBody);
            }
            catch (Exception ex)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }
            return response;
        }

        /// <summary>
        /// Fetches every competition with a GET request. It takes no input, so no JSON payload is
        /// built.
        /// </summary>
        public async Task<BaseResponseDto<List<Competition>>> GetCompetitionAll()
        {
            var response = new BaseResponseDto<List<Competition>>();
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            HttpClientRequestTypes httpClientCallFormatType = new HttpClientRequestTypes();
            HttpClientCallFormats httpClientCallFormat = new HttpClientCallFormats();

            // With no serialization step, every step that can fail in this method is inside the
            // try block.
            try
            {
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

                // Request is not set because a GET request carries no body here. The headers still
                // declare JSON for both accept and send, just as the POST methods do.
                var request = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = httpClientCallFormatType.Get,
                    HttpClientRequestAcceptTypeId = httpClientCallFormat.applicationJson,
                    HttpClientRequestSendTypeId = httpClientCallFormat.applicationJson,
                    PathUrl = "/api/Competition/GetAllCompetition",
                    jwtToken = jwtToken
                };

                string responseBody = await _httpClient.MakeHTTPRequest(request);
                // The list comes straight from the server's response. An empty list and a missing
                // list are passed on to the caller as they are.
                response = JsonConvert.DeserializeObject<BaseResponseDto<List<Competition>>>(responseBody);
            }
            catch (Exception ex)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }
            return response;
        }

        /// <summary>
        /// Posts the IDPayload to GetCompetitionSerie and returns the one series the server sends
        /// back, following the same flow as GetCompetition.
        /// </summary>
        public async Task<BaseResponseDto<CompetitionSerie>> GetCompetitionSerie(IDPayload input)
        {
            var response = new BaseResponseDto<CompetitionSerie>();
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            HttpClientRequestTypes httpClientCallFormatType = new HttpClientRequestTypes();
            HttpClientCallFormats httpClientCallFormat = new HttpClientCallFormats();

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
                    PathUrl = "/api/Competition/GetCompetitionSerie",
                    jwtToken = jwtToken,
                    Request = jsonPayload,
                };

                string responseBody = await _httpClient.MakeHTTPRequest(request);
                response = JsonConvert.DeserializeObject<BaseResponseDto<CompetitionSerie>>(responseBody);
            }
            catch (Exception ex)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }
            return response;
        }

        /// <summary>
        /// Fetches all competition series with a GET request to GetAllCompetitionSerie, built the
        /// same way as GetCompetitionAll.
        /// </summary>
        public async Task<BaseResponseDto<List<CompetitionSerie>>> GetCompetitionSerieAll()
        {
            var response = new BaseResponseDto<List<CompetitionSerie>>();
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            HttpClientRequestTypes httpClientCallFormatType = new HttpClientRequestTypes();
            HttpClientCallFormats httpClientCallFormat = new HttpClientCallFormats();

            try
            {
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

                // No body is attached because this is a GET. Only the path differs from the
                // request built in GetCompetitionAll.
                var request = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = httpClientCallFormatType.Get,
                    HttpClientRequestAcceptTypeId = httpClientCallFormat.applicationJson,
                    HttpClientRequestSendTypeId = httpClientCallFormat.applicationJson,
                    PathUrl = "/api/Competition/GetAllCompetitionSerie",
                    jwtToken = jwtToken
                };

                string responseBody = await _httpClient.MakeHTTPRequest(request);
                response = JsonConvert.DeserializeObject<BaseResponseDto<List<CompetitionSerie>>>(responseBody);
            }
            catch (Exception ex)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }
            return response;
        }

        /// <summary>
        /// Posts the registration model to RegisterForCompetition. The result carries a
        /// StringPayload instead of a domain model.
        /// </summary>
        public async Task<BaseResponseDto<StringPayload>> RegisterForACompetition(RegisterForACompetitionRequestModel input)
        {
            var response = new BaseResponseDto<StringPayload>();
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            HttpClientRequestTypes httpClientCallFormatType = new HttpClientRequestTypes();
            HttpClientCallFormats httpClientCallFormat = new HttpClientCallFormats();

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
                    PathUrl = "/api/Competition/RegisterForCompetition",
                    jwtToken = jwtToken,
                    Request = jsonPayload,
                };

                string responseBody = await _httpClient.MakeHTTPRequest(request);
                // The outcome of the registration is read only from the deserialized ResponseCode
                // and ResponseMessage, together with the string payload.
                response = JsonConvert.DeserializeObject<BaseResponseDto<StringPayload>>(responseBody);
            }
            catch (Exception ex)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }
            return response;
        }

        /// <summary>
        /// Posts a RegisterForACompetitionRequestModel to GetUserCompetitionRanking and returns a
        /// StringPayload, so callers receive the ranking in whatever string form the server
        /// provides.
        /// </summary>
        public async Task<BaseResponseDto<StringPayload>> UserGetCompetitionRanking(RegisterForACompetitionRequestModel input)
        {
            var response = new BaseResponseDto<StringPayload>();
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            HttpClientRequestTypes httpClientCallFormatType = new HttpClientRequestTypes();
            HttpClientCallFormats httpClientCallFormat = new HttpClientCallFormats();

            string jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

                // This request differs from the one built in RegisterForACompetition only in
                // PathUrl. The same model type is serialized as the body.
                var request = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = httpClientCallFormatType.Post,
                    HttpClientRequestAcceptTypeId = httpClientCallFormat.applicationJson,
                    HttpClientRequestSendTypeId = httpClientCallFormat.applicationJson,
                    PathUrl = "/api/Competition/GetUserCompetitionRanking",
                    jwtToken = jwtToken,
                    Request = jsonPayload,
                };

                string responseBody = await _httpClient.MakeHTTPRequest(request);
                // The server's answer is deserialized as a StringPayload DTO, the same shape
                // returned by the registration call.
                response = JsonConvert.DeserializeObject<BaseResponseDto<StringPayload>>(responseBody);
            }
            catch (Exception ex)
            {
                // The failure DTO here has the same "01" code and message as every other method in
                // this service.
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }
            return response;
        }

    }
}
