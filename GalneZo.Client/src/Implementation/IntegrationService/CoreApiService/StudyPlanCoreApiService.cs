/*
 * Reads and updates a study plan through the core API: fetching it for an examination body,
 * setting a target and reporting an exam outcome. All three public methods expect a StudyPlanModel
 * back, so the caller receives the plan in the same shape whichever one it calls. They only choose
 * the method, path and body. The private Call loads settings, reads the stored JWT, sends through
 * this instance's HttpClientHelper and deserializes, returning null whenever any step throws.
 */
using GalneZo.Client.ClientConstants;
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.DatabaseModels.StudyPlanModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService;

public class StudyPlanCoreApiService : IStudyPlanCoreApiService
{
    private readonly IAppSettingGeneratorService _appsettingGenerator;
    private readonly ISecureStorageService _secureStorage;
    private readonly HttpClientHelper _httpClient = new HttpClientHelper();

    public StudyPlanCoreApiService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage)
    {
        _appsettingGenerator = appsettingGenerator;
        _secureStorage = secureStorage;
    }

    /// <summary>
    /// examinationBodyId 3 yields "/api/StudyPlan?examinationBodyId=3" with no body.
    /// </summary>
    public Task<BaseResponseDto<StudyPlanModel>> Get(long examinationBodyId)
        => Call<StudyPlanModel>(new HttpClientRequestTypes().Get, $"/api/StudyPlan?examinationBodyId={examinationBodyId}", null);

    /// <summary>
    /// SetTarget and ReportOutcome both POST their serialized request model; only the path and the
    /// input type differ between them.
    /// </summary>
    public Task<BaseResponseDto<StudyPlanModel>> SetTarget(StudyTargetRequestModel input)
        => Call<StudyPlanModel>(new HttpClientRequestTypes().Post, "/api/StudyPlan/Target", JsonConvert.SerializeObject(input));

    public Task<BaseResponseDto<StudyPlanModel>> ReportOutcome(ExamOutcomeRequestModel input)
        => Call<StudyPlanModel>(new HttpClientRequestTypes().Post, "/api/StudyPlan/Outcome", JsonConvert.SerializeObject(input));

    private async Task<BaseResponseDto<T>> Call<T>(int method, string path, string? body) where T : class
    {
        try
        {
            ClientAppsAppsetting appsetting = _appsettingGenerator.GenerateAppSetting();
            string jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);
            string resp = await _httpClient.MakeHTTPRequest(new HttpClientRequestViewModel()
            {
                BaseUrl = appsetting.ApiBaseUrl,
                HttpClientCallFomatId = method,
                HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                PathUrl = path,
                jwtToken = jwtToken,
                Request = body,
            });

            // An empty string stands in for a null reply, so DeserializeObject, which rejects null
            // arguments, is never handed one.
            return JsonConvert.DeserializeObject<BaseResponseDto<T>>(resp ?? string.Empty)!;
        }
        catch (Exception)
        {
            return null!;
        }
    }
}
