/*
 * Declares a parameterless read and a Claim taking a string code. Both return a ReferralModel in
 * BaseResponseDto.
 */
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.DatabaseModels.ReferralModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService
{
    public interface IReferralCoreApiService
    {
        Task<BaseResponseDto<ReferralModel>> Get();
        Task<BaseResponseDto<ReferralModel>> Claim(string code);
    }
}
