/*
 * Request for one question: an IDPayload plus the int QuestionNumber that is wanted.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ProcessService.ExaminationEngine
{
    public class GetSingleQuestionRequestDto : BaseRequestDto<IDPayload>
    {
        public int QuestionNumber { get; set; }
    }
}
