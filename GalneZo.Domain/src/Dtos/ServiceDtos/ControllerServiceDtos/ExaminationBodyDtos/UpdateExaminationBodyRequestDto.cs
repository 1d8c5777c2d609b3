/*
 * Request envelope whose payload is an UpdateExaminationBodyAPIRequestModel; it declares no
 * further members beyond its base.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationBodyServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationBodyDtos;

public class UpdateExaminationBodyRequestDto: BaseRequestDto<UpdateExaminationBodyAPIRequestModel>
{
    
}
