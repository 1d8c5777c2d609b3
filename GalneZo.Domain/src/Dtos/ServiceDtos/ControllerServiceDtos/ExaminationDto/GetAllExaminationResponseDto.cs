/*
 * Response whose payload is a list of ExaminationAPIResponseModel items; it declares no further
 * members.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationControllerServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationDto;

public class GetAllExaminationResponseDto: BaseResponseDto<List<ExaminationAPIResponseModel>>
{
    
}
