/*
 * Response to an eligibility check, carrying a StringPayload.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ProcessService.ExaminationEngine
{
    public class CheckEligibilityResponseDto : BaseResponseDto<StringPayload>
    {
    }
}
