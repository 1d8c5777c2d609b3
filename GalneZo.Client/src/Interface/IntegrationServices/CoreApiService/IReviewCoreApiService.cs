/*
 * Declares three review calls: a parameterless Summary, Due taking an int limit, and Answer taking
 * a ReviewAnswerRequestModel. Each returns its own model in BaseResponseDto.
 */
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.DatabaseModels.ReviewModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService
{
    public interface IReviewCoreApiService
    {
        Task<BaseResponseDto<ReviewSummaryModel>> Summary();
        Task<BaseResponseDto<ReviewDueModel>> Due(int limit);
        Task<BaseResponseDto<ReviewAnswerResultModel>> Answer(ReviewAnswerRequestModel input);
    }
}
