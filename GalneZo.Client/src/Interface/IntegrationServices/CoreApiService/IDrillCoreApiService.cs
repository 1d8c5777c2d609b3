using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.DatabaseModels.DrillModels;

namespace GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;

/// <summary>
/// Fetches learning-drill items and the player's own daily summary from the API.
/// </summary>
public interface IDrillCoreApiService
{
    /// <param name="examinationBodyId">The examination body whose question bank the drill is drawn from.</param>
    /// <param name="day">YYYY-MM-DD in the player's local day. Optional — empty lets the
    /// server pick.</param>
    Task<BaseResponseDto<DrillModel>?> Today(long examinationBodyId,string day);

    /// <param name="input">The answer to the drill question that was shown.</param>
    Task<BaseResponseDto<DrillAnswerResultModel>?> Answer(DrillAnswerRequestModel input);

    /// <summary>
    /// Unlike Today, this takes no examination body. All three results are nullable, so callers
    /// must handle null as well as an unsuccessful response.
    /// </summary>
    Task<BaseResponseDto<DrillSummaryModel>?> Summary(string day);
}
