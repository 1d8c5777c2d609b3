/*
 * Response whose payload is one ExaminationAPIResponseModel; it declares no further members beyond
 * its base.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationControllerServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationDto;

public class GetSingleExainationResponseDto: BaseResponseDto<ExaminationAPIResponseModel>
{
    
}
