/*
 * Response whose payload is a BoolPayload; it declares no further members.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationSessionDto;

public class AddExaminationSessionResponseDto: BaseResponseDto<BoolPayload>
{
    
}
