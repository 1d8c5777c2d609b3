using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.DatabaseModels.FeatureModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService
{
    /// <summary>
    /// Client side contract for remote feature switch calls.
    /// </summary>
    public interface IFeatureCoreApiService
    {
        /// <summary>
        /// Returns all feature switches in one call, wrapped in BaseResponseDto.
        /// </summary>
        Task<BaseResponseDto<List<FeatureSwitchModel>>> Get();
    }
}
