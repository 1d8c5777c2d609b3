/*
 * Request whose payload is an IDPayload; it declares no further members.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExamineeAnswerDtos;

public class DeleteExamineeAnswerRequestDto: BaseRequestDto<IDPayload>
{
    
}
