/*
 * Response whose payload is an ExaminationBodiesDto wrapping the body list; it declares no further
 * members.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationBodyServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationBodyDtos;

public class GetAllExaminationBodyResponseDto: BaseResponseDto<ExaminationBodiesDto>
{


}
