/*
 * Response whose payload is a BoolPayload; it adds nothing to its base type.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationSessionDto
{
    public class UpdateExaminationSessionResponseDto: BaseResponseDto<BoolPayload>
    {
        
    }
}
