/*
 * Request to create a session: an IDPayload plus an optional, nullable ExaminationId.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ProcessService.ExaminationEngine
{
    public class CreateSessionRequestDto : BaseRequestDto<IDPayload>
    {
        public long? ExaminationId { get; set; }
    }
}
