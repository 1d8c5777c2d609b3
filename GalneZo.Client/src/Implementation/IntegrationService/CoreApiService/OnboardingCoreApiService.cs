/*
 * Handles onboarding calls to the core API: reading and setting which examination body the user is
 * preparing for, and saving plan feedback. GetPreparingFor and SetPreparingFor share the private
 * Call helper and the "/api/Onboarding/PreparingFor" path, told apart only by GET versus POST.
 * Every method reads the stored JWT per call and treats ResponseCode "00" as success. Any other
 * code, and any exception, collapses to null or false.
 */
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.OnboardingServiceModels;
using PlanFeedbackModel = GalneZo.Domain.Models.DatabaseModels.PlanFeedbackModels.PlanFeedback;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;
using GalneZo.Client.ClientConstants;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService;

public class OnboardingCoreApiService(
    IAppSettingGeneratorService appsettingGenerator,
    ISecureStorageService secureStorage) : IOnboardingCoreApiService
{
    private readonly IAppSettingGeneratorService _appsettingGenerator = appsettingGenerator;
    private readonly ISecureStorageService _secureStorage = secureStorage;
    private HttpClientHelper _httpClient = new HttpClientHelper();

    public Task<PreparingForModel?> GetPreparingFor() => Call(new HttpClientRequestTypes().Get, null);

    /// <summary>
    /// A null id is passed into the request model unchanged.
    /// </summary>
    public Task<PreparingForModel?> SetPreparingFor(long? examinationBodyId)
        => Call(new HttpClientRequestTypes().Post, JsonConvert.SerializeObject(new SetPreparingForRequestModel
        {
            ExaminationBodyId = examinationBodyId
        }));

    /// <summary>
    /// Returns true only when the reply parses and carries ResponseCode "00". A missing body,
    /// another code or any exception gives false.
    /// </summary>
    public async Task<bool> SavePlanFeedback(string reason)
    {
        try
        {
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
            var reqObj = new HttpClientRequestViewModel
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = "/api/Onboarding/PlanFeedback",
                jwtToken = jwtToken,
                Request = JsonConvert.SerializeObject(new PlanFeedbackModel { Reason = reason })
            };
            // An empty string replaces a null reply so that DeserializeObject is never given null.
            string data = await _httpClient.MakeHTTPRequest(reqObj) ?? string.Empty;
            var response = JsonConvert.DeserializeObject<BaseResponseDto<PlanFeedbackModel>>(data);
            return response?.ResponseCode == "00";
        }
        catch
        {
            return false;
        }
    }

    private async Task<PreparingForModel?> Call(int method, string? body)
    {
        try
        {
            var appsetting = _appsettingGenerator.GenerateAppSetting();
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

            var reqObj = new HttpClientRequestViewModel
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = method,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = "/api/Onboarding/PreparingFor",
                jwtToken = jwtToken,
                Request = body
            };

            string data = await _httpClient.MakeHTTPRequest(reqObj) ?? string.Empty;
            var response = JsonConvert.DeserializeObject<BaseResponseDto<PreparingForModel>>(data);
            // Only the Response payload is returned, and only under code "00". A reply with
            // another code yields null just like a thrown exception, so callers cannot tell the
            // two apart.
            return response?.ResponseCode == "00" ? response.Response : null;
        }
        catch
        {
            return null;
        }
    }
}
