using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.DatabaseModels.OfflineModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService
{
    /// <summary>Client contract for downloading an examination for offline use.</summary>
    public interface IOfflineCoreApiService
    {
        /// <summary>
        /// Keyed by examination id, not by examination body id as the other calls are.
        /// </summary>
        Task<BaseResponseDto<OfflineDownloadModel>> Download(long examinationId);
    }
}
