/*
 * Response carrying a SessionResultStatusModel that describes a session's result status.
 */
using GalneZo.Domain.Models.ServiceModels.ProcessServices.ExaminationEngine;

namespace GalneZo.Domain.Dtos.ServiceDtos.ProcessService.ExaminationEngine
{
    public class GetSessionResultStatusResponseDto:BaseResponseDto<SessionResultStatusModel>
    {
    }
}
