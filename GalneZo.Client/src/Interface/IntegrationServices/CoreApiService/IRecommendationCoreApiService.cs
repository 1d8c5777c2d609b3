/*
 * Declares one asynchronous call that takes a result id and returns a NextPaperModel in
 * BaseResponseDto.
 */
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.DatabaseModels.RecommendationModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService
{
    public interface IRecommendationCoreApiService
    {
        Task<BaseResponseDto<NextPaperModel>> Next(long resultId);
    }
}
