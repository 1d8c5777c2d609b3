/*
 * Fetches sample questions for an examination body from the core API without a signed-in user. The
 * service takes no secure storage and sends no JWT with its request. On failure it still returns a
 * response DTO, marked with code "01", rather than null.
 */
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Client.Helper;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.PublicSampleDtos;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;

namespace GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService
{
    public class PublicSampleCoreApiService : IPublicSampleCoreApiService
    {
        private readonly IAppSettingGeneratorService _appsettingGenerator;
        private readonly HttpClientHelper _httpClient = new HttpClientHelper();

        public PublicSampleCoreApiService(IAppSettingGeneratorService appsettingGenerator)
        {
            _appsettingGenerator = appsettingGenerator;
        }

        public async Task<GetPublicSampleQuestionsResponseDto> GetSampleQuestions(long examinationBodyId, int count)
        {
            GetPublicSampleQuestionsResponseDto response = new GetPublicSampleQuestionsResponseDto();
            // This runs before the try block, so an exception while building settings reaches the
            // caller instead of becoming a "01" response.
            var appsetting = _appsettingGenerator.GenerateAppSetting();

            try
            {
                // Both arguments go straight into the path and query string: for example,
                // examinationBodyId 7 and count 10 give /api/PublicSample/Questions/7?count=10.
                HttpClientRequestViewModel request = new HttpClientRequestViewModel
                {
                    BaseUrl = appsetting.ApiBaseUrl,
                    HttpClientCallFomatId = new HttpClientRequestTypes().Get,
                    HttpClientRequestAcceptTypeId = new HttpClientCallFormats().applicationJson,
                    HttpClientRequestSendTypeId = new HttpClientCallFormats().applicationJson,
                    PathUrl = $"/api/PublicSample/Questions/{examinationBodyId}?count={count}"
                };

                var responseBody = await _httpClient.MakeHTTPRequest(request);
                // A body that deserializes to null yields an empty DTO rather than null.
                response = JsonConvert.DeserializeObject<GetPublicSampleQuestionsResponseDto>(responseBody) ?? new GetPublicSampleQuestionsResponseDto();
            }
            catch (Exception)
            {
                response.ResponseCode = "01";
                response.ResponseMessage = "Process failed";
            }

            return response;
        }
    }
}
