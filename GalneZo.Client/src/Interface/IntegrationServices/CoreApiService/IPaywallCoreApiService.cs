using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.DatabaseModels.PaywallModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService
{
    /// <summary>
    /// Client-side contract for the paywall back-end: recording a purchase.
    /// </summary>
    public interface IPaywallCoreApiService
    {
        /// <summary>
        /// The response carries a PurchaseSourceCount, not the recorded purchase itself.
        /// </summary>
        Task<BaseResponseDto<PurchaseSourceCount>> RecordPurchase(PurchaseSourceRequestModel input);
    }
}
