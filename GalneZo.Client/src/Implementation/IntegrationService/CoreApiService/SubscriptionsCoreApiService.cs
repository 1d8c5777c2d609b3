/*
 * Wraps subscription and payment endpoints of the core API, one async method per endpoint, each
 * returning a typed response DTO. Every method takes the same path: it gets the base URL from the
 * settings generator and the stored core API JWT from secure storage. It then fills an
 * HttpClientRequestViewModel with verb, JSON formats, path and an optional JSON body, sends it
 * through the shared HttpClientHelper, and parses the returned string with Newtonsoft.Json.
 * Exceptions raised inside each try block are not rethrown; the method returns a DTO with
 * ResponseCode "01" and ResponseMessage "Process failed" instead. The methods share only the
 * helper and the two injected services, and each reads the token anew, so they can be called in
 * any order.
 */
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.CommunityPostDto;
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.SubsciptionDto;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using GalneZo.Client.Helper;
using Newtonsoft.Json;
using GalneZo.Client.ClientConstants;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.ExternalApiModels;
using GalneZo.Domain.Models.DatabaseModels;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService;

public class SubscriptionsCoreApiService : ISubscriptionsCoreApiService
{
    /// <summary>
    /// Created once with the service and reused by every method. It is constructed here rather than
    /// injected, so it cannot be swapped through the constructor.
    /// </summary>
    HttpClientHelper _httpClient = new HttpClientHelper();
    private readonly IAppSettingGeneratorService _appsettingGenerator;
    private readonly ISecureStorageService _secureStorage;
    /// <summary>
    /// Both dependencies are used on every call: the settings generator for the base URL and secure
    /// storage for the bearer token.
    /// </summary>
    public SubscriptionsCoreApiService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage)
    {
        _appsettingGenerator = appsettingGenerator;
        _secureStorage = secureStorage;


    }



    /// <summary>
    /// Uses GET with no Request body, unlike most methods here, which POST a JSON body.
    /// </summary>
    public async Task<GetAllSubscriptionResponseDto> GetAll()
    {
        // Created before the try so the catch has an object to mark as failed; on success it is
        // replaced by the deserialized instance.
        GetAllSubscriptionResponseDto response = new GetAllSubscriptionResponseDto();
        // Runs outside the try, so an exception here reaches the caller instead of becoming the
        // "01" response. It is called on every request, so each call uses whatever base URL the
        // generator returns at that moment.
        var appsetting = _appsettingGenerator.GenerateAppSetting();

        try
        {

            // The token is read on each call rather than cached, so a token replaced in storage
            // takes effect on the next request.
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

            // Accept and send formats are both JSON even though this GET carries no body.
            var request = new HttpClientRequestViewModel
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Get,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = "/api/Subscriptions/GetAll",
                jwtToken = jwtToken
            };

            // The helper returns the raw response body as a string; any exception it throws lands
            // in the catch below.
            string responseString = await _httpClient.MakeHTTPRequest(request);
            // The assignment only happens after DeserializeObject returns, so if parsing throws,
            // the catch marks the original empty DTO. A body of JSON null yields null, which is
            // returned as is, without the failure fields.
            response = JsonConvert.DeserializeObject<GetAllSubscriptionResponseDto>(responseString);


        }
        catch (Exception ex)
        {
            // Only the code and message are set; other fields keep their defaults and the
            // exception detail is discarded, so callers tell failure from success by ResponseCode.
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }
        // Returns either the parsed DTO or the fallback; exceptions from inside the try never
        // reach the caller.
        return response;
    }


    /// <summary>
    /// Although it reads data, it POSTs the IDPayload as a JSON body rather than putting the ID in
    /// the URL.
    /// </summary>
    public async Task<GetSingleSubscriptionResponseDto> Get(IDPayload input)
    {
        GetSingleSubscriptionResponseDto response = new GetSingleSubscriptionResponseDto();
        var appsetting = _appsettingGenerator.GenerateAppSetting();
        // Serialization runs outside the try, so a failure here propagates to the caller. A null
        // input serializes to the JSON text null and is still sent.
        var jsonPayload = JsonConvert.SerializeObject(input);

        try
        {

            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

            var request = new HttpClientRequestViewModel
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = "/api/Subscriptions/Get",
                jwtToken = jwtToken,
                Request = jsonPayload
            };

            string responseString = await _httpClient.MakeHTTPRequest(request);
            response = JsonConvert.DeserializeObject<GetSingleSubscriptionResponseDto>(responseString);


        }
        catch (Exception ex)
        {
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }
        return response;
    }


    /// <summary>
    /// Deletes by ID with a POST to the Delete path; the server's reply, not this method, says
    /// whether anything was removed.
    /// </summary>
    public async Task<DeleteSubscriptionResponseDto> Delete(IDPayload input)
    {
        DeleteSubscriptionResponseDto response = new DeleteSubscriptionResponseDto();
        var appsetting = _appsettingGenerator.GenerateAppSetting();
        var jsonPayload = JsonConvert.SerializeObject(input);

        try
        {

            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

            var request = new HttpClientRequestViewModel
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = "/api/Subscriptions/Delete",
                jwtToken = jwtToken,
                Request = jsonPayload
            };

            string responseString = await _httpClient.MakeHTTPRequest(request);
            response = JsonConvert.DeserializeObject<DeleteSubscriptionResponseDto>(responseString);


        }
        catch (Exception ex)
        {
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }
        return response;
    }

    /// <summary>
    /// Sends the whole AddUserSubscriptionModel as the body, with the property names Newtonsoft
    /// produces for that model.
    /// </summary>
    public async Task<AddSubscriptionResponseDto> Add(AddUserSubscriptionModel input)
    {
        AddSubscriptionResponseDto response = new AddSubscriptionResponseDto();
        var appsetting = _appsettingGenerator.GenerateAppSetting();
        var jsonPayload = JsonConvert.SerializeObject(input);

        try
        {

            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

            var request = new HttpClientRequestViewModel
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = "/api/Subscriptions/Add",
                jwtToken = jwtToken,
                Request = jsonPayload
            };

            string responseString = await _httpClient.MakeHTTPRequest(request);
            response = JsonConvert.DeserializeObject<AddSubscriptionResponseDto>(responseString);


        }
        catch (Exception ex)
        {
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }
        return response;
    }
    /// <summary>
    /// Sends the update model to the Update path and parses the reply as
    /// UpdateCommunityPostResponseDto, the same type created for the failure case.
    /// </summary>
    public async Task<UpdateCommunityPostResponseDto> Update(UpdateSubsciptionModel input)
    {
        UpdateCommunityPostResponseDto response = new UpdateCommunityPostResponseDto();
        var appsetting = _appsettingGenerator.GenerateAppSetting();
        var jsonPayload = JsonConvert.SerializeObject(input);

        try
        {

            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

            var request = new HttpClientRequestViewModel
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = "/api/Subscriptions/Update",
                jwtToken = jwtToken,
                Request = jsonPayload
            };

            string responseString = await _httpClient.MakeHTTPRequest(request);
            response = JsonConvert.DeserializeObject<UpdateCommunityPostResponseDto>(responseString);


        }
        catch (Exception ex)
        {
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }
        return response;
    }

    /// <summary>
    /// Posts an IDPayload to GetUserLastSubscription and parses the reply into
    /// GetLatestUserSubscriptionResponseDto.
    /// </summary>
    public async Task<GetLatestUserSubscriptionResponseDto> GetUserLastSubscription(IDPayload input)
    {
        GetLatestUserSubscriptionResponseDto response = new GetLatestUserSubscriptionResponseDto();
        var appsetting = _appsettingGenerator.GenerateAppSetting();
        var jsonPayload = JsonConvert.SerializeObject(input);

        try
        {

            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

            var request = new HttpClientRequestViewModel
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = "/api/Subscriptions/GetUserLastSubscription",
                jwtToken = jwtToken,
                Request = jsonPayload
            };

            string responseString = await _httpClient.MakeHTTPRequest(request);
            response = JsonConvert.DeserializeObject<GetLatestUserSubscriptionResponseDto>(responseString);


        }
        catch (Exception ex)
        {
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }
        return response;
    }


    /// <summary>
    /// Same steps as GetUserLastSubscription, but it targets GetUserSubscriptions and parses a
    /// GetAllUserSubscriptionResponseDto.
    /// </summary>
    public async Task<GetAllUserSubscriptionResponseDto> GetUserSubscriptions(IDPayload input)
    {
        GetAllUserSubscriptionResponseDto response = new GetAllUserSubscriptionResponseDto();
        var appsetting = _appsettingGenerator.GenerateAppSetting();
        var jsonPayload = JsonConvert.SerializeObject(input);

        try
        {

            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

            var request = new HttpClientRequestViewModel
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = "/api/Subscriptions/GetUserSubscriptions",
                jwtToken = jwtToken,
                Request = jsonPayload
            };

            string responseString = await _httpClient.MakeHTTPRequest(request);
            response = JsonConvert.DeserializeObject<GetAllUserSubscriptionResponseDto>(responseString);


        }
        catch (Exception ex)
        {
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }
        return response;
    }

    /// <summary>
    /// GET with no body. The server path is GetActualSubscription, which differs from this method's
    /// name, so search by path when tracing the endpoint.
    /// </summary>
    public async Task<CoreSubscriptionResponseDto> GetCoreSubscription()
    {
        CoreSubscriptionResponseDto response = new CoreSubscriptionResponseDto();
        var appsetting = _appsettingGenerator.GenerateAppSetting();

        try
        {

            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

            var request = new HttpClientRequestViewModel
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Get,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = "/api/Subscriptions/GetActualSubscription",
                jwtToken = jwtToken
            };

            string responseString = await _httpClient.MakeHTTPRequest(request);
            response = JsonConvert.DeserializeObject<CoreSubscriptionResponseDto>(responseString);


        }
        catch (Exception ex)
        {
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }
        return response;
    }

    /// <summary>
    /// GET with no body; the server's payload comes back as a plain string inside
    /// BaseResponseDto&lt;string&gt;.
    /// </summary>
    public async Task<BaseResponseDto<string>> GetMicrosoftServiceTicket()
    {
        var response = new BaseResponseDto<string>();
        var appsetting = _appsettingGenerator.GenerateAppSetting();

        try
        {
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

            var request = new HttpClientRequestViewModel
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Get,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = "/api/Subscriptions/MicrosoftServiceTicket",
                jwtToken = jwtToken
            };

            string responseString = await _httpClient.MakeHTTPRequest(request);
            response = JsonConvert.DeserializeObject<BaseResponseDto<string>>(responseString);
        }
        catch
        {
            // The bare catch handles every exception the same way the typed catches do in the
            // other methods.
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }

        return response;
    }

    /// <summary>
    /// Wraps the two string arguments in a request model before sending, so callers pass plain
    /// values rather than building a model.
    /// </summary>
    public async Task<BaseResponseDto<BoolPayload>> SubmitMicrosoftStorePurchase(string b2bKey, string storeProductId)
    {
        var response = new BaseResponseDto<BoolPayload>();
        var appsetting = _appsettingGenerator.GenerateAppSetting();
        // The model type is written with its full namespace because none of the using directives
        // above import it. Null arguments are not checked and are serialized as JSON nulls.
        var jsonPayload = JsonConvert.SerializeObject(new GalneZo.Domain.Models.ServiceModels.ControllerServices.VelbeliaWebhookModels.SubmitMicrosoftStorePurchaseRequestModel
        {
            B2BKey = b2bKey,
            StoreProductId = storeProductId
        });

        try
        {
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

            var request = new HttpClientRequestViewModel
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = "/api/Subscriptions/SubmitMicrosoftStorePurchase",
                jwtToken = jwtToken,
                Request = jsonPayload
            };

            // Whether an HTTP error status throws depends on MakeHTTPRequest. If it returns an
            // error body instead, that body is parsed as usual and "01" is not set here.
            string responseString = await _httpClient.MakeHTTPRequest(request);
            response = JsonConvert.DeserializeObject<BaseResponseDto<BoolPayload>>(responseString);
        }
        catch
        {
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }

        return response;
    }



   
    /// <summary>
    /// Passes the FlutterwaveRequestModel through unchanged as the POST body and parses the reply
    /// as InitiateFlutterwavePaymentResponseDto.
    /// </summary>
    public async Task<InitiateFlutterwavePaymentResponseDto> InitiateFlutterwavePayment(FlutterwaveRequestModel input)
    {
        InitiateFlutterwavePaymentResponseDto response = new InitiateFlutterwavePaymentResponseDto();
        var appsetting = _appsettingGenerator.GenerateAppSetting();
        var jsonPayload = JsonConvert.SerializeObject(input);

        try
        {
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

            var request = new HttpClientRequestViewModel
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = "/api/Subscriptions/InitiateFlutterwavePayment",
                jwtToken = jwtToken,
                Request = jsonPayload
            };

            string responseString = await _httpClient.MakeHTTPRequest(request);
            response = JsonConvert.DeserializeObject<InitiateFlutterwavePaymentResponseDto>(responseString);
            
          
        }
        catch (Exception ex)
        {
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }
        return response;
    }


    /// <summary>
    /// Builds its request model from two strings, like SubmitMicrosoftStorePurchase. The product id
    /// and purchase token become GoogleProductId and PurchaseToken in the JSON body.
    /// </summary>
    public async Task<VerifyGooglePlaySubscriptionResponseDto> VerifyGooglePlaySubscription(string googleProductId, string purchaseToken)
    {
        VerifyGooglePlaySubscriptionResponseDto response = new VerifyGooglePlaySubscriptionResponseDto();
        var appsetting = _appsettingGenerator.GenerateAppSetting();
        // Built outside the try, so a serialization failure reaches the caller. Null arguments are
        // sent as JSON nulls, since Newtonsoft includes null properties by default.
        var jsonPayload = JsonConvert.SerializeObject(new VerifyGooglePlaySubscriptionRequestModel
        {
            GoogleProductId = googleProductId,
            PurchaseToken = purchaseToken
        });

        try
        {
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

            var request = new HttpClientRequestViewModel
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = "/api/Subscriptions/VerifyGooglePlaySubscription",
                jwtToken = jwtToken,
                Request = jsonPayload
            };

            string responseString = await _httpClient.MakeHTTPRequest(request);
            response = JsonConvert.DeserializeObject<VerifyGooglePlaySubscriptionResponseDto>(responseString);
            
          
        }
        catch (Exception ex)
        {
            // Same failure shape as every other method here, so callers can handle all of them
            // with one ResponseCode check.
            response.ResponseCode = "01";
            response.ResponseMessage = "Process failed";
        }
        return response;
    }
}
