/*
 * Response to ending a session, carrying a StringPayload.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ProcessService.ExaminationEngine
{
    public class EndSessionResponseDto : BaseResponseDto<StringPayload>
    {
    }
}
