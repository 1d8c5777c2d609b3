/*
 * Request to end a session: an IDPayload plus a non-nullable UserId.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ProcessService.ExaminationEngine
{
    public class EndSessionRequestDto : BaseRequestDto<IDPayload>
    {
        public long UserId { get; set; }
    }
}
