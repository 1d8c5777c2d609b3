/*
 * Calls the core API's user-management endpoints from the client, one public method per endpoint,
 * each returning a typed response DTO. Every call builds a fresh app setting for the base URL,
 * wraps a JSON body and a bearer token in an HttpClientRequestViewModel, and passes it to the one
 * HttpClientHelper this instance owns. All methods except AdB2CLogin read the token from secure
 * storage under the core API key on each call. Most POST methods treat a DTO with an empty
 * ResponseMessage as a model-state error body and re-read it as one. Any exception inside a
 * method's try block becomes a response marked "01" and "Process failed".
 */
using System;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Client.Helper;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;
using GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService;
using GalneZo.Client.ClientConstants;
using System.Threading.Tasks;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService
{
	/// <summary>
	/// Has no state beyond its three fields, so every request is built from scratch. Settings and
	/// the token are read again on each call, which means a token stored after an earlier call is
	/// used by the next one.
	/// </summary>
	public class UserManagementCoreApiService:IUserManagementCoreApiService
	{
        private readonly IAppSettingGeneratorService _appsettingGenerator;
        private readonly ISecureStorageService _secureStorage;
        /// <summary>
        /// Created when the instance is built rather than injected, and shared by every method of
        /// this instance.
        /// </summary>
        private HttpClientHelper _httpClient = new HttpClientHelper();

		/// <summary>
		/// Only stores the two dependencies and calls neither of them, so a missing setting or
		/// token shows up on the first request rather than here.
		/// </summary>
		public UserManagementCoreApiService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage)
		{
            _appsettingGenerator = appsettingGenerator;
            _secureStorage = secureStorage;
		}

        /// <summary>
        /// Posts the input to ConfirmDeleteAccount. This is the template most POST methods below
        /// follow: serialize, read the token, send, deserialize, then check for a model-state
        /// error.
        /// </summary>
        public async Task<ConfirmDeleteAccountResponseDto> ConfirmDeleteAccount(ConfirmDeleteAccountViewModel input)
        {
            // Starts empty and is returned as-is with failure fields set if deserialization gives
            // null or anything inside the try throws.
            ConfirmDeleteAccountResponseDto response = new ConfirmDeleteAccountResponseDto();
            // Both this call and the serialization below sit outside the try, so an exception from
            // either one reaches the caller instead of becoming an "01" response.
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            var jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                // The null-forgiving operator on this value only quiets the compiler. If nothing
                // is stored, null goes on to the helper unchanged.
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
                // POST with JSON for both the sent body and the accepted reply. The path is joined
                // to the configured base URL by the helper.
                var httpRequest = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl!,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/UserManagement/ConfirmDeleteAccount",
                    jwtToken = jwtToken!,
                    Request = jsonPayload
                };

                // Returns the raw body string. Status codes aren't inspected here, so an error
                // body takes the same path as a success body.
                var responseBody = await _httpClient.MakeHTTPRequest(httpRequest);

                // The fallback keeps the empty default DTO when the body deserializes to null, for
                // example a literal null body. That DTO then goes through the message check below.
                response = JsonConvert.DeserializeObject<ConfirmDeleteAccountResponseDto>(responseBody) ?? response;

                // A reply without ResponseMessage is taken as model-state validation output rather
                // than a normal DTO. The same body is parsed a second time into
                // CoreApiModelStateModel.
                if (string.IsNullOrEmpty(response.ResponseMessage))
                {
                    //We got model Error 
                    var modelStateModel = JsonConvert.DeserializeObject<CoreApiModelStateModel>(responseBody);
                    // "01" is the code both failure paths set, always paired with the "Process
                    // failed" message.
                    response.ResponseCode = "01";
                    // The errors member is turned into text with ToString, so what Response holds
                    // depends on that member's type. If the body has no errors or parses to null,
                    // a NullReferenceException goes to the catch, which marks the already
                    // deserialized DTO as failed and leaves Response untouched.
                    var msg = modelStateModel!.errors!.ToString();
                    response.ResponseMessage = "Process failed";
                    response.Response = msg;
                    return response!;
                }

                return response!;
            }
            catch (Exception)
            {
                // Covers storage, HTTP and JSON failures alike. The exception is discarded, so
                // callers can tell a failure only by the code and message.
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
                return response;
            }
        }

        /// <summary>
        /// Follows the ConfirmDeleteAccount flow, posting to Register. The stored token is attached
        /// here too, and a missing one is passed along as null.
        /// </summary>
        public async Task<RegisterResponseDto> RegisterUser(RegisterViewModel input)
        {
            RegisterResponseDto response = new RegisterResponseDto();
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            // Serialized before the try, so a serializer exception for this input reaches the
            // caller.
            string jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
                var httpRequest = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl!,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/UserManagement/Register",
                    jwtToken = jwtToken!,
                    Request = jsonPayload
                };

                var responseBody = await _httpClient.MakeHTTPRequest(httpRequest);

                // A null deserialization leaves the empty default, which then takes the
                // model-state branch if its message is empty.
                response = JsonConvert.DeserializeObject<RegisterResponseDto>(responseBody) ?? response;

                if (string.IsNullOrEmpty(response.ResponseMessage))
                {
                    //We got model Error 
                    var modelStateModel = JsonConvert.DeserializeObject<CoreApiModelStateModel>(responseBody);
                    response.ResponseCode = "01";
                    var msg = modelStateModel!.errors!.ToString();
                    response.ResponseMessage = "Process failed";
                    response.Response = msg;
                    return response!;
                }

                return response!;
            }
            catch (Exception)
            {
                // Marks whatever response exists at the moment of failure. That is the default DTO
                // unless deserialization already replaced it.
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
                return response;
            }
        }

        /// <summary>
        /// Posts credentials to Login with the same flow. It still reads and sends any token
        /// already in secure storage, and this method doesn't store the token it gets back.
        /// </summary>
        public async Task<LoginResponseDto> LoginUser(LoginViewModel input)
        {
            LoginResponseDto response = new LoginResponseDto();
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            string jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
                var httpRequest = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl!,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/UserManagement/Login",
                    jwtToken = jwtToken!,
                    Request = jsonPayload
                };

                var responseBody = await _httpClient.MakeHTTPRequest(httpRequest);

                // A body that deserializes with a ResponseMessage is returned unchanged, whatever
                // its ResponseCode says.
                response = JsonConvert.DeserializeObject<LoginResponseDto>(responseBody) ?? response;

                if (string.IsNullOrEmpty(response.ResponseMessage))
                {
                    //We got model Error 
                    var modelStateModel = JsonConvert.DeserializeObject<CoreApiModelStateModel>(responseBody);
                    response.ResponseCode = "01";
                    var msg = modelStateModel!.errors!.ToString();
                    response.ResponseMessage = "Process failed";
                    response.Response = msg;
                    return response!;
                }

                return response!;
            }
            catch (Exception)
            {
                // Network and parse failures give the same "01" result as a rejected request with
                // validation errors, apart from the Response text that only the model-state branch
                // fills in.
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
                return response;
            }
        }

        /// <summary>
        /// Posts to ConfirmEmailAddress, a path whose name differs from this method's. Otherwise it
        /// follows the shared POST flow.
        /// </summary>
        public async Task<ConfirmEmailResponseDto> ConfirmEmail(ConfirmEmailViewModel input)
        {
            ConfirmEmailResponseDto response = new ConfirmEmailResponseDto();
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            string jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
                var httpRequest = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl!,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/UserManagement/ConfirmEmailAddress",
                    jwtToken = jwtToken!,
                    Request = jsonPayload
                };

                var responseBody = await _httpClient.MakeHTTPRequest(httpRequest);

                // Falls back to the empty default on a null deserialization, as the other POST
                // methods do.
                response = JsonConvert.DeserializeObject<ConfirmEmailResponseDto>(responseBody) ?? response;

                if (string.IsNullOrEmpty(response.ResponseMessage))
                {
                    //We got model Error 
                    var modelStateModel = JsonConvert.DeserializeObject<CoreApiModelStateModel>(responseBody);
                    response.ResponseCode = "01";
                    var msg = modelStateModel!.errors!.ToString();
                    response.ResponseMessage = "Process failed";
                    response.Response = msg;
                    return response!;
                }

                return response!;
            }
            catch (Exception)
            {
                // Exceptions raised inside the model-state branch also land here.
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
                return response;
            }
        }

        /// <summary>
        /// Takes a ResetPasswordRequestDto and posts it to ResetPassword. ResetUserPassword further
        /// down posts a different input type to this same path.
        /// </summary>
        public async Task<ResetPasswordResponseDto> ResetPassword(ResetPasswordRequestDto input)
        {
            ResetPasswordResponseDto response = new ResetPasswordResponseDto();
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            string jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
                var httpRequest = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl!,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/UserManagement/ResetPassword",
                    jwtToken = jwtToken!,
                    Request = jsonPayload
                };

                var responseBody = await _httpClient.MakeHTTPRequest(httpRequest);

                // Deserialized into the same DTO type that ResetUserPassword uses for this
                // endpoint.
                response = JsonConvert.DeserializeObject<ResetPasswordResponseDto>(responseBody) ?? response;

                if (string.IsNullOrEmpty(response.ResponseMessage))
                {
                    //We got model Error 
                    var modelStateModel = JsonConvert.DeserializeObject<CoreApiModelStateModel>(responseBody);
                    response.ResponseCode = "01";
                    var msg = modelStateModel!.errors!.ToString();
                    response.ResponseMessage = "Process failed";
                    response.Response = msg;
                    return response!;
                }

                return response!;
            }
            catch (Exception)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
                return response;
            }
        }

        /// <summary>
        /// Posts to ForgotPassword with the shared flow and the usual failure handling.
        /// </summary>
        public async Task<ForgotPasswordResponseDto> ForgotPassword(ForgotPasswordViewModel input)
        {
            ForgotPasswordResponseDto response = new ForgotPasswordResponseDto();
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            string jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
                var httpRequest = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl!,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/UserManagement/ForgotPassword",
                    jwtToken = jwtToken!,
                    Request = jsonPayload
                };

                var responseBody = await _httpClient.MakeHTTPRequest(httpRequest);

                // As in the other POST methods, an empty ResponseMessage after this step routes
                // the body to the model-state parse.
                response = JsonConvert.DeserializeObject<ForgotPasswordResponseDto>(responseBody) ?? response;

                if (string.IsNullOrEmpty(response.ResponseMessage))
                {
                    //We got model Error 
                    var modelStateModel = JsonConvert.DeserializeObject<CoreApiModelStateModel>(responseBody);
                    response.ResponseCode = "01";
                    var msg = modelStateModel!.errors!.ToString();
                    response.ResponseMessage = "Process failed";
                    response.Response = msg;
                    return response!;
                }

                return response!;
            }
            catch (Exception)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
                return response;
            }
        }

        /// <summary>
        /// Posts a UserByIdViewModel to DeleteAccount, a different endpoint from
        /// ConfirmDeleteAccount above. The path, not this client, decides what each one does.
        /// </summary>
        public async Task<DeleteAccountResponseDto> DeleteAccount(UserByIdViewModel input)
        {
            DeleteAccountResponseDto response = new DeleteAccountResponseDto();
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            string jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
                var httpRequest = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl!,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/UserManagement/DeleteAccount",
                    jwtToken = jwtToken!,
                    Request = jsonPayload
                };

                var responseBody = await _httpClient.MakeHTTPRequest(httpRequest);

                // The same null fallback and model-state check as ConfirmDeleteAccount.
                response = JsonConvert.DeserializeObject<DeleteAccountResponseDto>(responseBody) ?? response;

                if (string.IsNullOrEmpty(response.ResponseMessage))
                {
                    //We got model Error 
                    var modelStateModel = JsonConvert.DeserializeObject<CoreApiModelStateModel>(responseBody);
                    response.ResponseCode = "01";
                    var msg = modelStateModel!.errors!.ToString();
                    response.ResponseMessage = "Process failed";
                    response.Response = msg;
                    return response!;
                }

                return response!;
            }
            catch (Exception)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
                return response;
            }
        }

        /// <summary>
        /// GET with no body: Request stays unset, so only the token identifies the caller. There is
        /// no model-state branch.
        /// </summary>
        public async Task<GetBasicUserInfoResponseDto> GetBasicUserInfo()
        {
            GetBasicUserInfoResponseDto response = new GetBasicUserInfoResponseDto();
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            try
            {
                // Passed without the null-forgiving operator, but a null token still goes to the
                // helper the same way.
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
                var httpRequest = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl!,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Get,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/UserManagement/GetBasicUserInfo",
                    jwtToken = jwtToken
                };

                var responseBody = await _httpClient.MakeHTTPRequest(httpRequest);

                // There is no fallback here, so a body that deserializes to null makes the method
                // return null rather than the default DTO. A missing ResponseMessage is not
                // checked.
                response = JsonConvert.DeserializeObject<GetBasicUserInfoResponseDto>(responseBody)!;

                return response!;
            }
            catch (Exception)
            {
                // Only exceptions reach this path. A reply carrying validation errors comes back
                // as whatever the DTO deserialization produced.
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
                return response;
            }
        }

        /// <summary>
        /// Same shape as GetBasicUserInfo, but it asks GetUserDetails for a different DTO.
        /// </summary>
        public async Task<GetUserDetailsResponseDto> GetUserDetails()
        {
            GetUserDetailsResponseDto response = new GetUserDetailsResponseDto();
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            try
            {
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
                var httpRequest = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl!,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Get,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/UserManagement/GetUserDetails",
                    jwtToken = jwtToken
                };

                var responseBody = await _httpClient.MakeHTTPRequest(httpRequest);

                // As with GetBasicUserInfo, a null result is returned as null instead of being
                // replaced.
                response = JsonConvert.DeserializeObject<GetUserDetailsResponseDto>(responseBody)!;

                return response!;
            }
            catch (Exception)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
                return response;
            }
        }

        /// <summary>
        /// Posts the user id to AdminGetUserDetails and reads the reply as the basic-info DTO. It
        /// has the GET methods' handling: no null fallback and no model-state branch.
        /// </summary>
        public async Task<GetBasicUserInfoResponseDto> GetBasicUserInfoAdmin(UserByIdViewModel input)
        {
            GetBasicUserInfoResponseDto response = new GetBasicUserInfoResponseDto();
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            string jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
                var httpRequest = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl!,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/UserManagement/AdminGetUserDetails",
                    jwtToken = jwtToken!,
                    Request = jsonPayload
                };

                var responseBody = await _httpClient.MakeHTTPRequest(httpRequest);

                // A body that deserializes to null is returned as null, as in the two GET methods.
                response = JsonConvert.DeserializeObject<GetBasicUserInfoResponseDto>(responseBody)!;

                return response!;
            }
            catch (Exception)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
                return response;
            }
        }

        /// <summary>
        /// Posts a ResetPasswordViewModel to the same ResetPassword path as ResetPassword above.
        /// Only the serialized input type differs, and the response handling is identical.
        /// </summary>
        public async Task<ResetPasswordResponseDto> ResetUserPassword(ResetPasswordViewModel input)
        {
            ResetPasswordResponseDto response = new ResetPasswordResponseDto();
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            string jsonPayload = JsonConvert.SerializeObject(input);
            try
            {
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
                var httpRequest = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl!,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/UserManagement/ResetPassword",
                    jwtToken = jwtToken!,
                    Request = jsonPayload
                };

                var responseBody = await _httpClient.MakeHTTPRequest(httpRequest);

                // Any field of the reply that doesn't fit ResetPasswordResponseDto is dropped by
                // the deserializer before the message check.
                response = JsonConvert.DeserializeObject<ResetPasswordResponseDto>(responseBody) ?? response;

                if (string.IsNullOrEmpty(response.ResponseMessage))
                {
                    //We got model Error 
                    var modelStateModel = JsonConvert.DeserializeObject<CoreApiModelStateModel>(responseBody);
                    response.ResponseCode = "01";
                    var msg = modelStateModel!.errors!.ToString();
                    response.ResponseMessage = "Process failed";
                    response.Response = msg;
                    return response!;
                }

                return response!;
            }
            catch (Exception)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
                return response;
            }
        }

        /// <summary>
        /// Uses input.data itself as the bearer token instead of the stored token. The body is a
        /// fixed StringPayload, so the caller's input only reaches the server through the
        /// authorization token.
        /// </summary>
        public async Task<LoginResponseDto> AdB2CLogin(StringPayload input)
        {
            LoginResponseDto response = new LoginResponseDto();
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            // Built and serialized before the try, independent of the input. Every call to this
            // method sends the same body.
            var fixedPayload = new StringPayload() { data = "Easy there champ. This system is already making minimum not greedy" };
            var jsonPayload = JsonConvert.SerializeObject(fixedPayload);
            try
            {
                // Read inside the try, so a null input throws a NullReferenceException that the
                // catch turns into an "01" response. A null data value is sent on as a null token.
                var jwtToken = input.data;
                var httpRequest = new HttpClientRequestViewModel()
                {
                    BaseUrl = appsetting.ApiBaseUrl!,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/UserManagement/LoginUsingAdB2C",
                    jwtToken = jwtToken!,
                    Request = jsonPayload
                };

                var responseBody = await _httpClient.MakeHTTPRequest(httpRequest);

                // Reads the reply into the same DTO type as LoginUser. As there, the returned
                // token is not stored by this method.
                response = JsonConvert.DeserializeObject<LoginResponseDto>(responseBody) ?? response;

                // An empty message is handled as a model-state error, exactly as in the other POST
                // methods.
                if (string.IsNullOrEmpty(response.ResponseMessage))
                {
                    //We got model Error 
                    var modelStateModel = JsonConvert.DeserializeObject<CoreApiModelStateModel>(responseBody);
                    response.ResponseCode = "01";
                    var msg = modelStateModel!.errors!.ToString();
                    response.ResponseMessage = "Process failed";
                    response.Response = msg;
                    return response!;
                }

                return response!;
            }
            catch (Exception)
            {
                // The same failure marking as every other method, so a rejected token and a
                // transport error look alike to the caller.
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
                return response;
            }
        }

    }
}
