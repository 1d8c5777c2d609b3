/*
 * Request whose payload is an IDPayload; it adds nothing to its base.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationSessionDto;

public class GetSingleExaminationSessionRequestDto: BaseRequestDto<IDPayload>
{
    
}
