/*
 * Response to submitting one answer, carrying a BoolPayload.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ProcessService.ExaminationEngine
{
    public class SubmitSingleAnswerResponseDto : BaseResponseDto<BoolPayload>
    {
    }
}
