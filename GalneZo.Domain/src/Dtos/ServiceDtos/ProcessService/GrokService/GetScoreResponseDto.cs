/*
 * Response carrying an AIViewModel scoring result, typed as AIResultViewModel.
 */
using GalneZo.Domain.ViewModels.AIModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ProcessService.GrokService
{
    public class GetScoreResponseDto : BaseResponseDto<AIResultViewModel>
    {
    }
}
