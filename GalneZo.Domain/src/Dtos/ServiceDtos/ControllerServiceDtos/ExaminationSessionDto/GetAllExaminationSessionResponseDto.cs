/*
 * Response whose payload is a list of ExaminationSession database models.
 */
using GalneZo.Domain.Models.DatabaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationSessionDto;

public class GetAllExaminationSessionResponseDto: BaseResponseDto<List<ExaminationSession>>
{
    
}
