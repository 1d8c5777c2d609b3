/*
 * Request for several questions, typed with IDPayload.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ProcessService.ExaminationEngine
{
    public class GetMultipleQuestionsRequestDto : BaseRequestDto<IDPayload>
    {
    }
}
