/*
 * Response to submitting several answers, carrying a BoolPayload.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ProcessService.ExaminationEngine
{
    public class SubmitMultipleAnswerResponseDto : BaseResponseDto<BoolPayload>
    {
    }
}
