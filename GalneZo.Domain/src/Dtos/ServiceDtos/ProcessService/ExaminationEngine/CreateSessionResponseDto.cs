/*
 * Response to creating a session, returning an IDPayload.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ProcessService.ExaminationEngine
{
    public class CreateSessionResponseDto : BaseResponseDto<IDPayload>
    {
    }
}
