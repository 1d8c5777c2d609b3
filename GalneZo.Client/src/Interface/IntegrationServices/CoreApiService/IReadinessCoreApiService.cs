/*
 * Declares one asynchronous call that returns a ReadinessModel in BaseResponseDto for an
 * examination body id.
 */
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.DatabaseModels.ReadinessModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService
{
    public interface IReadinessCoreApiService
    {
        Task<BaseResponseDto<ReadinessModel>> Get(long examinationBodyId);
    }
}
