/*
 * Request to score answers, typed with IDPayload.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ProcessService.AnswerEngine
{
    public class ScoreAnswersRequestDto : BaseRequestDto<IDPayload>
    {
        /// <summary>
        /// Defaults to true when the caller leaves it unset.
        /// </summary>
        public bool AiMarkWritingAndSpeaking { get; set; } = true;
    }
}
