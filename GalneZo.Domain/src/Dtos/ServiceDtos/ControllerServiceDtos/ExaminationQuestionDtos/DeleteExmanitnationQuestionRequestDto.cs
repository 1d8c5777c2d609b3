/*
 * Request whose payload is an IDPayload; it declares no further members.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationQuestionDtos;

public class DeleteExmanitnationQuestionRequestDto: BaseRequestDto<IDPayload>
{
    
}
