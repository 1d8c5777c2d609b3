/*
 * Request envelope whose payload is an ExaminationAPIUpdateRequestModel; it declares no further
 * members beyond its base.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationControllerServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationDto;

public class UpdateExaminationRequestDto: BaseRequestDto<ExaminationAPIUpdateRequestModel>
{
    
}
