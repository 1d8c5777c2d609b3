/*
 * Submits a user's report about a question to the core API and turns the outcome into a success
 * flag plus a message ready to show. Submit posts the question id, reason and comment with the
 * stored JWT and treats response code "00" as success. Otherwise it shows the server's message,
 * unless that message is blank or the generic "Process failed", in which case it falls back to a
 * fixed retry message.
 */
using GalneZo.Client.ClientConstants;
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.QuestionReportServiceModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService
{
    public class QuestionReportCoreApiService : IQuestionReportCoreApiService
    {
        /// <summary>
        /// User-facing texts returned by Submit: one for success, one for any failure without a
        /// usable server message.
        /// </summary>
        private const string ThankYou = "Thanks - we'll check this question.";
        private const string TryAgain = "We couldn't send your report just now. Please try again.";

        private readonly IAppSettingGeneratorService _appsettingGenerator;
        private readonly ISecureStorageService _secureStorage;
        private HttpClientHelper _httpClient = new HttpClientHelper();

        public QuestionReportCoreApiService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage)
        {
            _appsettingGenerator = appsettingGenerator;
            _secureStorage = secureStorage;
        }

        public async Task<(bool Success, string Message)> Submit(long questionId, string reason, string comment)
        {
            // Building settings and reading the token also sit inside the try, so every exception
            // ends up as (false, TryAgain) rather than reaching the caller.
            try
            {
                var appsetting = _appsettingGenerator.GenerateAppSetting();
                var jwtToken = await _secureStorage.Get(ClientSecureKeys.CoreApiJwtToken);

                var request = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Post,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = "/api/QuestionReport/Submit",
                    jwtToken = jwtToken,
                    Request = JsonConvert.SerializeObject(new SubmitQuestionReportRequestModel
                    {
                        QuestionId = questionId,
                        Reason = reason,
                        Comment = comment
                    })
                };

                // A null body becomes an empty string. Whether parsing that then yields null or
                // throws, the result ends as TryAgain.
                var json = await _httpClient.MakeHTTPRequest(request) ?? string.Empty;
                var response = JsonConvert.DeserializeObject<BaseResponseDto<GalneZo.Domain.Models.BaseModels.BoolPayload>>(json);
                // response is null when the reply cannot be parsed into an object, and the
                // null-conditional keeps that case on the failure path.
                if (response?.ResponseCode == "00") return (true, ThankYou);

                var message = response?.ResponseMessage;
                // For example, a message "Question not found" is passed through unchanged, while
                // null, whitespace or "Process failed" all become TryAgain.
                return (false, string.IsNullOrWhiteSpace(message) || message == "Process failed"
                    ? TryAgain
                    : message!);
            }
            catch
            {
                return (false, TryAgain);
            }
        }
    }
}
