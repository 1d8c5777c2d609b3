/*
 * Response whose payload is one ExaminationSession database model.
 */
using GalneZo.Domain.Models.DatabaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationSessionDto;

public class GetSingleExaminationSessionResponseDto: BaseResponseDto<ExaminationSession>
{
    
}
