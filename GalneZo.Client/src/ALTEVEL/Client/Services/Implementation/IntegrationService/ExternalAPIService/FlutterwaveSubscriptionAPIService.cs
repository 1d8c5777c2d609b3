/*
 * Implements the Flutterwave subscription contract on the client. The payment-link method
 * generates the app settings and then returns a newly constructed response model, without making
 * an HTTP request.
 */
using ALTEVEL.Client.Services.Interface.IntegrationServices.ExternalAPIService;
using GalneZo.Domain.Models.ExternalApiModels;
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.IntegrationServices.ExternalAPIService;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Constant;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.ViewModels.HelperViewModels;
using Newtonsoft.Json;
using System.Net.Http.Headers;

namespace ALTEVEL.Client.Services.Implementation.IntegrationService.ExternalAPIService
{
    internal class FlutterwaveSubscriptionAPIService : IFlutterwaveSubscriptionAPIService
    {
        private readonly IAppSettingGeneratorService _appsettingGenerator;
        private readonly ISecureStorageService _secureStorage;
        /// <summary>
        /// Each service instance builds its own HttpClientHelper when it is constructed.
        /// </summary>
        private HttpClientHelper _httpClient = new HttpClientHelper();
        public FlutterwaveSubscriptionAPIService(IAppSettingGeneratorService appsettingGenerator, ISecureStorageService secureStorage)
        {
            _appsettingGenerator = appsettingGenerator;
            _secureStorage = secureStorage;
        }

        public async Task<FlutterwaveResponseModelData?> GetPaymentlink(FlutterwaveRequestModel flutterwaveRequestModel)
        {
            // The result is never null and carries the model's default field values.
            FlutterwaveResponseModelData response = new FlutterwaveResponseModelData();
            
            // Because this runs before the return, a settings failure escapes as an exception
            // rather than as a response object.
            _appsettingGenerator.GenerateAppSetting();

            return response;
        }

    }
}
