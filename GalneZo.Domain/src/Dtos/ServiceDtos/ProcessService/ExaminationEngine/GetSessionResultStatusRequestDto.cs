/*
 * Request for a session's result status, typed with IDPayload.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ProcessService.ExaminationEngine
{
    public class GetSessionResultStatusRequestDto : BaseRequestDto<IDPayload>
    {
    }
}
