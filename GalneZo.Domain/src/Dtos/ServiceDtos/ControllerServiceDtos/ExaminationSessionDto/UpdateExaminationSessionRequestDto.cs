/*
 * Update request carrying a whole ExaminationSession database model as its payload.
 */
using GalneZo.Domain.Models.DatabaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationSessionDto;

public class UpdateExaminationSessionRequestDto: BaseRequestDto<ExaminationSession>
{
    
}
