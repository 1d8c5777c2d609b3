/*
 * Response carrying a BoolPayload; it adds nothing to its base type.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationDto;

public class AddExaminationResponseDto: BaseResponseDto<BoolPayload>
{
    
}
