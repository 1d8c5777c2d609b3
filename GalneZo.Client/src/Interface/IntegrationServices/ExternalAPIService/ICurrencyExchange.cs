using GalneZo.Domain.Models.ExternalApiModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.ExternalAPIService
{
    /// <summary>
    /// Client-side currency exchange service interface
    /// </summary>
    public interface ICurrencyExchange
    {
        /// <summary>
        /// Gets the current USD exchange rate
        /// </summary>
        /// <returns>Exchange rate response model</returns>
        Task<ExchangeRateApiResponseModel> GetCurrentUSDExchangeRate();
    }
}
