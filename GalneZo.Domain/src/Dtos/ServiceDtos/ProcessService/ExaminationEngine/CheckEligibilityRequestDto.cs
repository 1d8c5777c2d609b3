/*
 * Request to check examination eligibility, typed with IDPayload.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ProcessService.ExaminationEngine
{
    public class CheckEligibilityRequestDto : BaseRequestDto<IDPayload>
    {
    }
}
