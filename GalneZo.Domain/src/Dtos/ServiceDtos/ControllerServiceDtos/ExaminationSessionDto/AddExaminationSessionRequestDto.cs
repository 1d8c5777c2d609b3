/*
 * Request whose payload is a whole ExaminationSession database model.
 */
using GalneZo.Domain.Models.DatabaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationSessionDto;

public class AddExaminationSessionRequestDto: BaseRequestDto<ExaminationSession>
{
    
}
