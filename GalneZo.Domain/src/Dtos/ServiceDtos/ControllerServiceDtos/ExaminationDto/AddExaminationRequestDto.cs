/*
 * Request envelope whose payload is an ExaminationAPIAddRequestModel; it declares no further
 * members.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationControllerServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationDto;

public class AddExaminationRequestDto: BaseRequestDto<ExaminationAPIAddRequestModel>
{
    
}
