/*
 * Request to score an answer: an AIInstructionViewModel payload plus an optional userAnswer
 * StringPayload, which may be null.
 */
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.ViewModels.AIModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ProcessService.GrokService
{
    public class GetScoreRequestDto : BaseRequestDto<AIInstructionViewModel>
    {
        public StringPayload? userAnswer { get; set; }
    }
}
