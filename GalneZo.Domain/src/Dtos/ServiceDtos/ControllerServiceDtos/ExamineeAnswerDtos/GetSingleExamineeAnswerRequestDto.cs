/*
 * Request whose payload is an IDPayload; it adds nothing to its base.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExamineeAnswerDtos;

public class GetSingleExamineeAnswerRequestDto: BaseRequestDto<IDPayload>
{
    
}
